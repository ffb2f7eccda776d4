/*
 * Shows the icon, localized name and description of the selected backpack item, and redraws
 * whenever SelectionManager reports a change. Listen subscribes and draws once, so the panel
 * matches the selection at open; Unlisten removes the same handler.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Survival.Views;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The name and description of the selected item in the backpack window.
    /// </summary>
    public class InventoryInfoManager : IPanel, IBackpack
    {
        private readonly UIInventoryInfoPanel _view;
        private readonly SelectionManager _selection;
        private readonly LocalizationManager _localization;

        public InventoryInfoManager(UIInventoryInfoPanel view, SelectionManager selection, LocalizationManager localization)
        {
            _view = view;
            _selection = selection;
            _localization = localization;
        }

        public string Uid => "InventoryInfo";

        public void Attach(Transform parent) => _view.Attach(parent);
        public void Detach() => _view.Detach();

        public void Listen()
        {
            _selection.Listen(Show);
            Show();
        }

        public void Unlisten()
        {
            _selection.Unlisten(Show);
        }

        private void Show()
        {
            // With no selection, or a selection that holds no thing, item is null and the view
            // gets a null icon and two empty strings.
            var item = _selection.Selected?.Thing;
            _view.Show(item?.Icon,
                item != null ? _localization.Get(item.Uid.Uid, "Name") : string.Empty,
                item != null ? _localization.Get(item.Uid.Uid, "Description") : string.Empty);
        }
    }
}
