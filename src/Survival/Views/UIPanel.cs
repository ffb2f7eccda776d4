using UnityEngine;

namespace Survival.Views
{
    /// <summary>
    /// A panel's view: shown under the window that it is attached to.
    /// </summary>
    public class UIPanel : MonoBehaviour
    {
        public void Attach(Transform parent)
        {
            transform.SetParent(parent, false);
            gameObject.SetActive(true);
        }

        public void Detach()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }
    }
}
