/*
 * Shows the belt and the backpack as two cell grids. Both grids share one click callback and one
 * drag item, so a cell in either storage is handled the same way.
 */
using System;
using Containers;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The player's inventory in the backpack window: the belt's cells and the backpack's.
    /// </summary>
    public class UIInventoryPanel : UIPanel
    {
        [SerializeField] private UICells _belt;
        [SerializeField] private UICells _backpack;

        public void Set(IStorage belt, IStorage backpack)
        {
            _belt.Set(belt);
            _backpack.Set(backpack);
        }

        public void Listen(Action<int, IStorage> onClick, UIDragItem dragItem)
        {
            // onClick also serves as the drag callback, so starting a drag clicks the cell.
            // UICells only lets the drag go on if that click made the cell the storage's selected
            // one.
            _belt.Listen(onClick, onClick, dragItem);
            _backpack.Listen(onClick, onClick, dragItem);
        }

        public void Unlisten()
        {
            _belt.Unlisten();
            _backpack.Unlisten();
        }

        public void Refresh()
        {
            _belt.Refresh();
            _backpack.Refresh();
        }
    }
}
