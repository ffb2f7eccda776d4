/*
 * Drives the production station's output panel. Attach binds the panel to the station that
 * StationManager reports as current. Listen installs the selection filters, the view's collect,
 * video and cell callbacks and the output storage, and Unlisten removes them again. PutFilter and
 * FilterClick restrict what can be dropped into or clicked in the output storage. OnCollect moves
 * finished stacks into the stack container, and a rewarded advert can top up every output stack.
 * While the view is active, Step advances the station about once a second using wall-clock seconds
 * and then redraws. Attach must run before Listen or Unlisten, because both read _instance.
 */
using System;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Localization.Interfaces;
using Survival.Controllers;
using Spreadsheets.Stepables;
using Survival.Views.UIPanels;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Widgets;
using Survival.Models;

namespace Survival.Windows.Panels
{
    public class FabricManager : IPanel, IStepable, IBackpack
    {
        private readonly UIFabricPanel _view;
        private readonly SelectionManager _selection;
        private readonly PaidAdvertise _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;

        private int _clicked;
        /// <summary>
        /// Station captured in Attach and kept until the next Attach, so listeners, filters and
        /// callbacks all act on the station that was current at attach time.
        /// </summary>
        private StationInstance _instance;
        /// <summary>
        /// Whole seconds since the file-time epoch, last passed to the station's Refresh.
        /// </summary>
        private long _seconds;
        /// <summary>
        /// Unity real time of the last station refresh. It starts at zero, so the first active Step
        /// after one second of runtime refreshes at once.
        /// </summary>
        private float _lastTime;
        /// <summary>
        /// Last output state reflected on the collect button. It starts at the enum's zero value,
        /// so the first Refresh touches the button only if the state differs from that.
        /// </summary>
        private StationInstance.StoragesStateEnum _outputStorageState;

        public FabricManager(UIFabricPanel view, SelectionManager selection, PaidAdvertise advertise, StationManager stations, LocalizationManager localization, AnalyticsManager analytics, StackContainer container, UIDragItem dragItem)
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _container = container;
            _dragItem = dragItem;
        }

        public string Uid { get { return "Fabric"; } }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Step refreshes whatever _stations.Current is at that moment, but this panel keeps
            // showing the station captured here.
            _instance = _stations.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Filters are installed before the output storage is registered and before the view
            // listens, so the first interaction is already filtered.
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageOutput);

            string name = _localization.Get("Station.Fabric", _instance.Name);
            _view.Listen(name, OnCollect, OnVideo, _dragItem);
            _view.ContainerListen(OnClick, OnClick, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            // Fires the selection listeners, including this class's Refresh, so the cells and
            // collect button show the station's state as soon as the panel opens.
            _selection.Refresh();
        }
        /// <summary>
        /// For the output storage, a drop passes only when its thing matches the storage's selected
        /// cell and both quantities fit in one stack. For example, 30 + 25 against a stack size of
        /// 50 is refused. Every other storage accepts the drop. The incoming cell's Thing is read
        /// before its null check, so callers must pass a cell that holds a thing.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput)
            {
                Cell selectCell = storage.Storage.Selected;
                if (selectCell == null || selectCell.Thing == null || selectCell.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                {
                    return false;
                }
                if (cell.Thing != null && cell.Quantity + selectCell.Quantity > selectCell.Thing.StackSize)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false for an occupied output cell and true for empty output cells and every
        /// other storage.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null && _instance.StorageOutput != null && storage != null && storage.Storage == _instance.StorageOutput && cell != null && cell.Thing != null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Both click callbacks given to the view in Listen land here, so either kind of click gets
        /// the same selection handling.
        /// </summary>
        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }
        /// <summary>
        /// Each occupied output cell moves in full only when the container has room for its whole
        /// quantity. A cell that does not fit stays as it is and is never split. The refresh and
        /// Fire afterwards let listeners redraw.
        /// </summary>
        private void OnCollect()
        {
            foreach (Cell cell in _instance.StorageOutput.Cells)
            {
                if (cell.Thing == null)
                {
                    continue;
                }
                if (_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    _container.Put(cell.Thing.Uid, cell.Quantity);
                    cell.Reset();
                }
                else
                {
                    continue;
                }
            }
            _selection.Refresh();
            _instance.StorageOutput.Fire();
        }
        /// <summary>
        /// Undoes Listen: the selection listener, the registration and both filters, then the
        /// view's container and button hooks.
        /// </summary>
        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageOutput);
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        /// <summary>
        /// Redraws the output cells on every call but toggles the collect button only when the
        /// state changes. The button is enabled only for FilledOut.
        /// </summary>
        private void Refresh()
        {
            _view.Refresh(_instance.StorageOutput);

            var flags = _instance.IsEmptyStorages(_instance.StorageOutput);

            if (_outputStorageState != flags)
            {
                _view.SetActiveCollect(flags == StationInstance.StoragesStateEnum.FilledOut);

                _outputStorageState = flags;
            }
        }

        private void OnVideo()
        {
            _advertise.Show(Advertise.GlobalRewarded, OnComplete);
        }

        /// <summary>
        /// Runs only on an Ok result. Any other result grants nothing and sends no event.
        /// </summary>
        private void OnComplete(AdvertiseResult advertiseResult)
        {
            if (advertiseResult == AdvertiseResult.Ok)
            {
                foreach (Cell cell in _instance.StorageOutput.Cells)
                {
                    if (cell.Thing == null)
                    {
                        continue;
                    }

                    // Each stack roughly doubles without passing its stack size. With a stack size
                    // of 20, a quantity of 8 gains 8, while 15 gains 20 - 15 = 5. A full stack
                    // gains 0 and is skipped.
                    int c = cell.Quantity * 2;

                    if (c > cell.Thing.StackSize)
                    {
                        c = cell.Thing.StackSize - cell.Quantity;
                    }
                    else
                    {
                        c = cell.Quantity;
                    }

                    if (c > 0)
                    {
                        cell.Add(c);
                    }
                }

                var p = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"name", _instance.Name}
                };

                _analytics.Event("station.boost", p);
            }
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            // Uses real time since startup, which time scale does not affect. The view must be
            // active in the hierarchy for the station to advance.
            if (_view.gameObject.activeInHierarchy && Time.realtimeSinceStartup - _lastTime > 1f)
            {
                int c = (int)(Time.realtimeSinceStartup - _lastTime);

                if (c > 0)
                {
                    // File time counts 100-nanosecond ticks, the ticks of a TimeSpan, so this gives
                    // whole seconds.
                    _seconds = System.DateTime.UtcNow.ToFileTimeUtc() / TimeSpan.TicksPerSecond;

                    _stations.Current.Refresh(_seconds);

                    // The interval is measured from the last station update, so a long pause gives
                    // one refresh, not one per missed second.
                    _lastTime = Time.realtimeSinceStartup;
                }

                // Runs after the station update so the view shows the updated output.
                Refresh();
            }
        }
    }
}
