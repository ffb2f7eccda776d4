/*
 * Backpack panel that shows and manages the storage of the current chest station. Attach captures
 * StationManager.Current and gives its storage input to the view, so Attach must run before Listen
 * and Unlisten. Listen registers that storage with the selection manager and sets a localized
 * title. It also wires click, drag and video callbacks and passes the index of every Data entry
 * whose Value is 1 to Deactivate with true. OnVideo remembers the cell index and shows a paid ad.
 * On success, OnComplete sets the matching "Cell" entry to 1, updates the view and sends
 * analytics. Unlisten reverses the selection wiring.
 */
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Containers;
using Acme.Gui.Abstractions;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Windows;
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Survival.Models;
using Construct.Model;
using Survival.Interfaces;
using Survival.Windows.Panels;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Things.Enums;
using Things.Models;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Менеджер сундука
    /// </summary>
    public class ChestManager : IPanel, IBackpack
    {
        private readonly UIChestPanel _view;
        private readonly SelectionManager _selection;
        private readonly PaidAdvertise _advertise;
        private readonly StationManager _stations;
        private readonly LocalizationManager _localization;
        private readonly AnalyticsManager _analytics;
        private readonly UIDragItem _dragItem;

        /// <summary>
        /// Cell index from the last OnVideo. OnComplete reads it because the ad callback only
        /// receives the result, so a second OnVideo before completion replaces it.
        /// </summary>
        private int _clicked;

        /// <summary>
        /// Station captured at Attach. Later changes to StationManager.Current take effect only on
        /// the next Attach.
        /// </summary>
        private StationInstance _instance;

        /// <summary>
        /// Фабрика
        /// </summary>
        public ChestManager
        (
            UIChestPanel view,
            SelectionManager selection,
            PaidAdvertise advertise,
            StationManager stations,
            LocalizationManager localization,
            AnalyticsManager analytics,
            UIDragItem dragItem

        )
        {
            _view = view;
            _selection = selection;
            _advertise = advertise;
            _stations = stations;
            _localization = localization;
            _analytics = analytics;
            _dragItem = dragItem;
        }

        /// <summary>
        /// Уникальный
        /// </summary>
        public string Uid
        {
            get
            {
                return "Chest";
            }
        }

        /// <summary>
        /// Присоединить к родительскому объекту
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
            // Throws if no station is current, because _instance is dereferenced right away.
            _view.Set(_instance.StorageInput);
        }

        /// <summary>
        /// Отсоединить от родительского объекта
        /// </summary>
        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Включить
        /// </summary>
        public void Listen()
        {
            _selection.Listen(_view.Refresh);
            // Unlisten unregisters the same storage input, so _instance must not change between
            // these calls.
            _selection.Register(_instance.StorageInput);
            // The title is looked up in the "Station.Chest" section, keyed by the station's name.
            string name = _localization.Get("Station.Chest", _instance.Name);

            _view.Listen(name, OnClick, OnDrag, OnVideo, _dragItem);
            _selection.Refresh();

            // Checks every entry on each Listen. Example: if only Data[2].Value is 1,
            // Deactivate(2, true) is the only call.
            for (int i = 0; i < _instance.Data.Length; i++)
            {
                if (_instance.Data[i].Value == 1)
                {
                    _view.Deactivate(i, true);
                }
            }
            // Called after the refresh and the Deactivate pass.
            _view.Blink();
        }

        /// <summary>
        /// Выкл
        /// </summary>
        public void Unlisten()
        {
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_instance.StorageInput);
            _view.Unlisten();
            _view.Off();
        }

        /// <summary>
        /// Клик по ячейке
        /// </summary>
        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// Клик по ячейке
        /// </summary>
        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        /// <summary>
        /// Показываем ролик за кристалы
        /// </summary>
        private void OnVideo(int index)
        {
            D.Log("Click", index);
            _clicked = index;
            // PaidAdvertise.OpenContainer is the ad type. OnComplete runs with the result.
            _advertise.Show(PaidAdvertise.OpenContainer, OnComplete);
        }

        /// <summary>
        /// Получение награды 
        /// </summary>
        private void OnComplete(AdvertiseResult advertiseResult)
        {
            D.Log("Vidosik", _clicked, "is complete.", advertiseResult);
            // Any result other than Ok leaves the chest data and the view unchanged.
            if (advertiseResult != AdvertiseResult.Ok)
            {
                return;
            }

            // Example: _clicked 3 gives the key "Cell3". First throws if Data has no entry with
            // that key.
            string id = "Cell" + _clicked;
            _instance.Data.First(x => x.Key == id).Value = 1;
            D.Log("VV", JsonUtility.ToJson(_instance.Data.First(x => x.Key == id)));
            // The view update and the analytics event happen only after the data change, which is
            // what the next Listen reads.
            _view.Deactivate(_clicked, false);
            _view.Refresh();

            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "containerindex", _clicked.ToString() }
            };

            // Sends the cell index as text under "containerindex".
            _analytics.Event("station.container.open", args);
        }


    }
}
