using UnityEngine;

namespace Survival.Components.Tags
{
    /// <summary>
    /// Marks the tip of the fishing rod; the float's line starts here.
    /// </summary>
    public class FishingRodTag : MonoBehaviour
    {
    }
}
