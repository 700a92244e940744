using UnityEngine;

namespace BaPK
{
    /// <summary>
    /// A one-line text field: adds the keys typed while it is open to its text and shows it on
    /// textLabel. Button 0 (OK) or 1 (cancel) hands the text and the button to the listener, then
    /// empties and closes the field.
    /// </summary>
    public class BInputField : MonoBehaviour, PKButton.IPKButtonListener
    {
        public LabelGui textLabel;
        public PKButton[] pkButtons;
        private string text = string.Empty;

        private IBInputFieldListener bInputFieldListener;
        public void addBInputFieldListener(IBInputFieldListener bInputFieldListener)
        {
            this.bInputFieldListener = bInputFieldListener;
        }

        void Start()
        {
            for (int i = 0; i < pkButtons.Length; i++)
            {
                pkButtons[i].addPKButtonListener(this);
                pkButtons[i].buttonIndex = i;
            }
        }

        void Update()
        {
            if (Input.inputString.Length > 0)
            {
                setText(text + Input.inputString);
            }
        }

        private void setText(string text)
        {
            this.text = text;
            textLabel.setText(text);
            textLabel.Build();
        }

        #region PKButton.IPKButtonListener
        public void PKButton_Clicked(int buttonIndex)
        {
            if (bInputFieldListener != null)
            {
                bInputFieldListener.BInputField_ButtonClicked(text, buttonIndex);
            }
            setText(string.Empty);
            gameObject.SetActive(false);
        }
        #endregion

        public interface IBInputFieldListener
        {
            void BInputField_ButtonClicked(string text, int buttonIndex);
        }
    }
}
