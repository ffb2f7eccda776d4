using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Marks a HUD button that is handed to its callback, such as a restore button.
    /// </summary>
    public class UISimpleButton : MonoBehaviour
    {
    }
}
