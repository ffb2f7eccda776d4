using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// The picture of the dragged item; the panels show it while a cell is dragged.
    /// </summary>
    public class UIDragItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;

        /// <summary>
        /// No sprite hides the picture.
        /// </summary>
        public void Show(Sprite sprite) => _icon.sprite = sprite;
    }
}
