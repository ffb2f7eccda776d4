/*
 * Decides whether the player is facing a station within 3 units and, when acted on, either feeds
 * the station one of the belt's held item or opens the station's panel in the backpack. IsActual
 * stores the station it finds in _target and Act reads it, so Act relies on IsActual having just
 * returned true.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// Looking at a station near by: holding one of its recipe's input puts one in, else the
    /// backpack opens with the station's panel.
    /// </summary>
    public class StationActivity : IActivity
    {
        private readonly StationManager _stations;
        private readonly CellContainer _belt;
        private readonly StackContainer _container;
        private readonly ScreenStateChange _screenState;
        private readonly OpenSignal<BackpackManager, string> _backpack;
        private StationInstance _target;

        public StationActivity(StationManager stations, CellContainer belt, StackContainer container, ScreenStateChange screenState, WindowsController windows)
        {
            _stations = stations;
            _belt = belt;
            _container = container;
            _screenState = screenState;
            _backpack = windows.Window<BackpackManager, string>();
        }

        public string Icon => "station";
        public int Priority => 4;

        public bool IsActual(ScreenState state)
        {
            var camera = Camera.main.transform;
            // The ray is cast only while no screen is open, and reaches 3 units from the camera. A
            // hit without a StationComponent gives null.
            var station = state == ScreenState.None && Physics.Raycast(camera.position, camera.forward, out var hit, 3)
                ? hit.collider.GetComponent<StationComponent>()
                : null;
            // The Unity null check on the component also covers the case where nothing was hit.
            // The instance comes from StationManager, which builds one per uid.
            _target = station ? _stations.Get(station.Uid) : null;
            return _target != null;
        }

        public void Act()
        {
            var held = _belt.Storage.Selected?.Thing;
            // Feeding needs three things: a held thing, a station with a manufacture, and the held
            // uid among the recipe's inputs. Failing any of these, the panel opens instead.
            if (held != null && _target.Manufacture != null && _target.Manufacture.Recipe.Input.Any(x => x.Thing.Uid == held.Uid.Uid))
            {
                var input = _target.StorageInput;
                // The cell Find returns for the held uid is preferred, else the first empty cell.
                // With neither, nothing is put in.
                var cell = input.Find(held.Uid) ?? input.Cells.FirstOrDefault(x => x.Thing == null);
                // A full cell takes no more: with a StackSize of 10, a cell already holding 10 is
                // skipped.
                if (cell != null && cell.Quantity < held.StackSize)
                {
                    // What cooked so far is done first, so the new input starts from now.
                    _target.Refresh(StationInstance.Now);
                    cell.Set(held, cell.Quantity + 1);
                    // The held thing's uid is then removed from the stack container.
                    _container.Remove(held.Uid);
                    input.Fire();
                    D.Log("Put", held.Uid, "into", _target.Name);
                }

                // While an input is held, the panel never opens, even when nothing could be put
                // in.
                return;
            }

            // Current records the opened station before the screen state changes and the backpack
            // opens with the station's panel.
            _stations.Current = _target;
            _screenState.Fire(ScreenState.Station);
            _backpack.Fire(_target.Panel);
        }
    }
}
