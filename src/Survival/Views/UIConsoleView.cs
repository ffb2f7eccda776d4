/*
 * Shows the icon and a formatted line for the last gained item.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// The HUD's message of the last gained item.
    /// </summary>
    public class UIConsoleView : UIPanel
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _text;

        /// <summary>
        /// {0} is the name and {1} the count, so Show(icon, "Wood", 3) writes "Wood 3". SetLable
        /// replaces this pattern.
        /// </summary>
        private string _format = "{0} {1}";

        public void SetLable(string format)
        {
            _format = format;
        }

        public void Show(string icon, string name, int count)
        {
            _icon.sprite = UISupport.GetSprite(icon);
            _text.text = string.Format(_format, name, count);
        }
    }
}
