using UnityEngine;

namespace Survival.Components.Tags
{
    /// <summary>
    /// Marks the hand that holds the tools; the hook's line starts here.
    /// </summary>
    public class HandTag : MonoBehaviour
    {
    }
}
