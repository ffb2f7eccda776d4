/*
 * While IsFloating is true, moves its object each frame by the serialized drift times the frame
 * time, so the drift is in units per second.
 */
using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// Drifts with the current while floating.
    /// </summary>
    public class FloatingItemComponent : MonoBehaviour
    {
        [SerializeField] private Vector3 _drift;

        public bool IsFloating { get; set; } = true;

        private void Update()
        {
            if (IsFloating)
            {
                transform.position += _drift * Time.deltaTime;
            }
        }
    }
}
