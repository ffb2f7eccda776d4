/*
 * Connects the HUD belt view to the belt container. The constructor gives the view the belt
 * storage and keeps pause and swimming flags current from their signals. Listen hooks the view and
 * storage refresh and, unless the game is paused or swimming, shows the belt bar and reselects the
 * last chosen slot. Choosing a slot clears the belt's selection and selects that index. Unlisten
 * removes the hooks and clears _initialized.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Interfaces;
using Containers.Controllers;
using Containers.Models;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views.Panels;
using Debug = UnityEngine.Debug;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudBeltManager : IPanel, IStepable, IHud
    {
        private readonly UIHudBeltPanel _view;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Pause _onPause;
        private readonly Swimming _onSwimming;

        private bool _isPause;
        private bool _isSwim;
        private readonly CellContainer _belt;
        /// <summary>
        /// Last chosen slot. Before any choice it is 0, so the first Listen selects slot 0.
        /// </summary>
        private int _itemSelected;
        private bool _initialized;

        public HudBeltManager(UIHudBeltPanel view, CellContainer belt, HideBeltBar onHideBeltBar, Pause onPause, Swimming onSwimming)
        {
            _view = view;
            _belt = belt;
            _onHideBeltBar = onHideBeltBar;
            _onPause = onPause;
            _onSwimming = onSwimming;
            _view.Initialize(_belt.Storage);

            // These handlers are added once and never removed, so the flags stay current even
            // while the panel is not listening.
            _onPause.Listen(b => _isPause = b);
            _onSwimming.Listen(b => _isSwim = b);
        }

        public string Uid { get { return "Belt"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            Debug.Log("[HudBeltManager] <color=red>Listen</color>");
            _onHideBeltBar.Listen(_view.OnHideBeltBar);
            _belt.Storage.Listen(Refresh);
            _view.Listen(OnBelt);

            // While paused or swimming, the hooks above stay in place, but the bar is not shown
            // and the selection is left unchanged.
            if (_isPause)
            {
                return;
            }

            if (_isSwim)
            {
                return;
            }

            _onHideBeltBar.Fire(false);
            OnBelt(_itemSelected);
        }

        private void Refresh()
        {
            _view.Refresh();
        }

        public void Unlisten()
        {
            Debug.Log("[HudBeltManager] <color=red>Unlisten</color>");
            _belt.Storage.Unlisten(Refresh);

            _onHideBeltBar.Unlisten(_view.OnHideBeltBar);
            _view.Unlisten();
            // Cleared so IsPaused can report true again once the view is also inactive.
            _initialized = false;
        }

        private void OnBelt(int index)
        {
            _initialized = true;
            _itemSelected = index;
            // The belt's selection is cleared first so only one slot is ever selected.
            _belt.Deselect();
            _belt.Select(index);
        }

        public void Step()
        {
        }

        /// <summary>
        /// Paused only when the view is inactive and no slot has been chosen since the last
        /// Unlisten. Either condition on its own keeps the panel stepping.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy && !_initialized;
    }
}
