using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// Marks a station's object in the scene with the station's uid.
    /// </summary>
    public class StationComponent : MonoBehaviour
    {
        [SerializeField] private string _uid;

        public string Uid => _uid;
    }
}
