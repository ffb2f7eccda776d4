using System;
using Containers;
using UnityEngine;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD's belt: a click on a slot selects it.
    /// </summary>
    public class UIHudBeltPanel : UIPanel
    {
        [SerializeField] private UICells _cells;

        public void Initialize(IStorage storage) => _cells.Set(storage);
        public void Listen(Action<int> onSelect) => _cells.Listen((index, storage) => onSelect(index));
        public void Unlisten() => _cells.Unlisten();
        public void Refresh() => _cells.Refresh();
        public void OnHideBeltBar(bool hide) => _cells.gameObject.SetActive(!hide);
    }
}
