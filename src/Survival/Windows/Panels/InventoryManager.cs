/*
 * Builds the five-slot belt and twenty-slot backpack storages once in the constructor and hands
 * both to the view; the selection moves things between them. Listen redraws the view on each
 * selection change, registers both storages with the selection, routes view clicks to it and
 * refreshes once; Unlisten undoes the subscription, the registrations and the view's listeners.
 */
using Acme.Gui.Interfaces;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The player's inventory in the backpack window, where things are moved with the selection.
    /// </summary>
    public class InventoryManager : IPanel, IBackpack
    {
        private readonly UIInventoryPanel _view;
        private readonly SelectionManager _selection;
        private readonly IStorage _belt;
        private readonly IStorage _backpack;
        private readonly UIDragItem _dragItem;

        public InventoryManager(UIInventoryPanel view, SelectionManager selection, ContainersFactory containers, UIDragItem dragItem)
        {
            _view = view;
            _dragItem = dragItem;
            _selection = selection;
            _belt = containers.Cell(new Storage.Settings { Uid = "Belt", Size = 5 }).Storage;
            _backpack = containers.Cell(new Storage.Settings { Uid = "Backpack", Size = 20 }).Storage;
            _view.Set(_belt, _backpack);
        }

        public string Uid => "DragInventory";

        public void Attach(Transform parent) => _view.Attach(parent);
        public void Detach() => _view.Detach();

        public void Listen()
        {
            _selection.Listen(_view.Refresh);
            _selection.Register(_belt);
            _selection.Register(_backpack);
            // View clicks go straight to SelectionManager.OnClick, so selecting and moving happen
            // there, not in this panel.
            _view.Listen(_selection.OnClick, _dragItem);
            _selection.Refresh();
        }

        public void Unlisten()
        {
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_belt);
            _selection.Unregister(_backpack);
            _view.Unlisten();
        }
    }
}
