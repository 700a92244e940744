using UnityEngine;

namespace BaPK
{
    /// <summary>
    /// A text label: setText keeps the text, Build shows it on the object's TextMesh.
    /// </summary>
    public class LabelGui : MonoBehaviour
    {
        private string text;

        public void setText(string text)
        {
            this.text = text;
        }

        public void Build()
        {
            GetComponent<TextMesh>().text = text;
        }

        public void setColor(Color color)
        {
            GetComponent<TextMesh>().color = color;
        }
    }
}
