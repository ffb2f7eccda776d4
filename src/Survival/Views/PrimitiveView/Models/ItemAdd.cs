using UnityEngine;

namespace Survival.Views.PrimitiveView.Models
{
    /// <summary>
    /// A message of something gained, shown on the HUD.
    /// </summary>
    public class ItemAdd
    {
        public ItemAdd(Sprite icon, string text)
        {
            Icon = icon;
            Text = text;
        }

        public Sprite Icon { get; }
        public string Text { get; }
    }
}
