/*
 * Places a build preview at a given position and rotation and shows it either as buildable or as
 * not buildable.
 */
using Construct.Model;
using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Shows the piece to build where it would stand, as buildable (right) or not (wrong).
    /// </summary>
    public class BuilderPreview : MonoBehaviour
    {
        [SerializeField] private GameObject _right;
        [SerializeField] private GameObject _wrong;

        public void Hide()
        {
            // Only the root is turned off, so the last look stays set until the next Show.
            gameObject.SetActive(false);
        }

        public void Right(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(construction, position, rotation, true);
        }

        public void Wrong(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(construction, position, rotation, false);
        }

        /// <summary>
        /// Sets the pose first, then turns on exactly one of the two looks, and only then activates
        /// the preview itself.
        /// </summary>
        private void Show(Construction construction, Vector3 position, Quaternion rotation, bool right)
        {
            transform.position = position;
            transform.rotation = rotation;
            _right.SetActive(right);
            _wrong.SetActive(!right);
            gameObject.SetActive(true);
        }
    }
}
