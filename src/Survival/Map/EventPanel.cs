using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    /// <summary>
    /// The Map scene's event panel; shows the player's dublons.
    /// </summary>
    public class EventPanel : MonoBehaviour
    {
        [SerializeField] private Text _dublon;

        public void SetDublon(int dublon)
        {
            _dublon.text = dublon.ToString();
        }
    }
}
