using UnityEngine;

namespace BaPK
{
    /// <summary>
    /// A button on a collider: when the pointer is released on it, its listener gets buttonIndex.
    /// </summary>
    public class PKButton : MonoBehaviour
    {
        public int buttonIndex;

        private IPKButtonListener pkButtonListener;
        public void addPKButtonListener(IPKButtonListener pkButtonListener)
        {
            this.pkButtonListener = pkButtonListener;
        }

        void OnMouseUp()
        {
            if (pkButtonListener != null)
            {
                pkButtonListener.PKButton_Clicked(buttonIndex);
            }
        }

        public interface IPKButtonListener
        {
            void PKButton_Clicked(int buttonIndex);
        }
    }
}
