using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    /// <summary>
    /// Shows a title and a text with an icon.
    /// </summary>
    public class UIInfoPanel : UIPanel
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _title;
        [SerializeField] private Text _text;

        public void Show(string icon, string title, string text)
        {
            _icon.sprite = icon != null ? UISupport.GetSprite(icon) : null;
            _title.text = title;
            _text.text = text;
        }
    }

    /// <summary>
    /// The selected item's name and description in the backpack.
    /// </summary>
    public class UIInventoryInfoPanel : UIInfoPanel
    {
    }

    /// <summary>
    /// The focused recipe's result and ingredients in the crafting window.
    /// </summary>
    public class UICraftInfoPanel : UIInfoPanel
    {
    }
}
