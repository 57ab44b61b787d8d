/*
 * Holds the single tooltip panel that CallReference fills. _Start must run to set instance before
 * any caller uses it. Start hides the panel. Open localizes the label and description and shows
 * the panel, and Close hands hiding to AnimationMenu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Reference
{
    public class Reference : MonoBehaviour
    {
        public static Reference instance;
        public RectTransform panelReference;
        [SerializeField]
        private AnimationMenu animMenu;
        [HideInInspector]
        public bool drag = false;
        public Text textReference;
        public Text textLabel;
		public float offsetX = 300f;

        void Start()
        {
            panelReference.gameObject.SetActive(false);
        }

        public void _Start()
        {
        	instance = this;
        }

        public void Open(string label, string id, CallReference.Type _type, bool labelLang = true, string value = "")
        {
            string desc = string.Empty;
            string lab = string.Empty;

            if(_type == CallReference.Type.ItemBankAlliance)
            {
                lab = LocalizationManager.GetWord(label);
                // The id is shown unlocalized after the localized "ScoreBank" word, for example
                // "<word>: 500".
                desc = LocalizationManager.GetWord("ScoreBank") + ": " + id;
            }
            else
            {
                if (id != null)
                {
                    desc = LocalizationManager.GetWord(id);
                    // A "*" in the description is replaced by the value, so "Charge *" with "70%"
                    // reads "Charge 70%".
                    if (value != string.Empty)
                        desc = desc.Replace("*", value);
                }

                // When labelLang is false the label is shown as given, as with custom drone names.
                if (label != null && labelLang)
                {
                    lab = LocalizationManager.GetWord(label);
                }
                else
                {
                    lab = label;
                }
            }

			textLabel.text = lab;
            textReference.text = desc;
            panelReference.gameObject.SetActive(true);
		}

		public void Close()
		{
			animMenu.Close();
		}
	}
}
