using System.Collections.Generic;
using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// A thing that the hook can catch: it gives one item of its uid; a special one, such as the
    /// "Dublon" chest, goes to the HUD instead of the inventory.
    /// </summary>
    public class PickableComponent : MonoBehaviour, IPickable, IItemEntry
    {
        [SerializeField] private string _uid;
        [SerializeField] private string _icon;
        [SerializeField] private bool _special;

        public string Uid => _uid;
        public string Icon => _icon;
        public bool Special => _special;
        public int Count => 1;
        public float Chance => 1;

        /// <summary>
        /// A thing that is not pickable has its collider off, so overlaps no longer find it.
        /// </summary>
        public bool IsPickable
        {
            set => GetComponent<Collider>().enabled = value;
        }

        public IEnumerable<IItemEntry> GetEntries()
        {
            yield return this;
        }

        /// <summary>
        /// Switches the component off once it is caught.
        /// </summary>
        public void Disable()
        {
            enabled = false;
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
