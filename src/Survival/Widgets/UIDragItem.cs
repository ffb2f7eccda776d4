using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// The picture of the dragged item; the panels show it while a cell is dragged.
    /// </summary>
    public class UIDragItem : MonoBehaviour
    {
    }
}
