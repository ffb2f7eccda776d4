/*
 * Runs the inventory window, which shows the drag-inventory container as its main panel next to
 * one secondary panel picked by Uid. The constructor takes the container out of the injected panel
 * list, so Open's lookups only see secondary panels. Open swaps the secondary panel, and Listen
 * and Unlisten switch input handling on and off for the window view, the active panel and the
 * container. Listen also records the open time that OnClose uses. OnClose either reports the time
 * spent on the "InventoryInfo" panel to analytics or fires the backpack-close signal, and then
 * always resets the screen state and fires the back transition. Show adds ad calls after the base
 * show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Signals;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Advertising;
using Other;
using Survival.Controllers;
using Zenject;
using Survival.Views;
using Survival.Widgets;

namespace Survival.Windows
{
    /// <summary>
    /// Менеджер UI-инвентаря
    /// </summary>
    public class BackpackManager : AbstractWindowManager, IOpen<string>
    {
        /// <summary>
        /// Main inventory window view: it hosts the container and the secondary panel, and its
        /// Listen takes the close callback.
        /// </summary>
        private readonly UIBackpackView _view;  //UI основного окна инвентаря
        private readonly Transitions _transitions;
        private readonly List<IBackpack> _panels;
        private readonly ScreenStateChange _stateChange;
        private readonly AnalyticsManager _analitics;
        private readonly BackpackClose _backpackClose;
        private readonly UIDragItem _dragItem;
        private readonly IBackpack _inventory;
        /// <summary>
        /// Secondary panel set by the last Open. It stays null until the first Open.
        /// </summary>
        private IBackpack _active;
        private DateTime _openTime;
        /// <summary>
        /// Uid passed to the last Open. OnClose reads it to choose between analytics and the close
        /// signal.
        /// </summary>
        private string _panel;

        /// <summary>
        /// Событие закрытия
        /// </summary>
        public event Action Close = () => { };

        /// <summary>
        /// Фабрика для создания
        /// </summary>
        public BackpackManager
        (
            UIBackpackView view,
            Transitions transitions,
            List<IBackpack> panels,
            ScreenStateChange stateChange,
            AnalyticsManager analitics,
            BackpackClose backpackClose,
            UIDragItem dragItem

        ) : base(view)
        {
            _view = view;
            _transitions = transitions;
            _panels = panels;
            _stateChange = stateChange;
            _analitics = analitics;
            _backpackClose = backpackClose;
            dragItem.gameObject.SetActive(true);

            // Single throws if "DragInventory" is missing or appears twice, so construction fails
            // rather than running without a container.
            _inventory = Find("DragInventory");
            // After removal, Open("DragInventory") cannot match, and Find would throw.
            _panels.Remove(_inventory);

            foreach (var panel in _panels)
            {
                D.Log("PANEL", panel.Uid);
            }
        }

        /// <summary>
        /// Открыть панель
        /// </summary>
        public void Open(string panel)
        {
            // On the first Open there is no previous panel, so nothing is detached.
            if (_active != null)
            {
                //Закрываем панель, что была открыта
                _active.Detach();
            }

            _panel = panel;

            //Основной контейнер
            _view.AttachMain(_inventory);

            //Открываем панель
            _active = Find(panel);
            // Find runs before this attach, so an unknown or duplicated Uid throws, and _active
            // keeps the panel that was just detached.
            _view.AttachSecondary(_active);

        }

        /// <summary>
        /// Поиск панели из списка
        /// </summary>
        private IBackpack Find(string search)
        {
            // Single requires exactly one match. Zero or several panels with the same Uid throw
            // InvalidOperationException.
            return _panels.Single(x => x.Uid == search);
        }

        /// <summary>
        /// Вкл
        /// </summary>
        public override void Listen()
        {
            // Start of the interval that OnClose measures for the analytics time.
            _openTime = DateTime.Now;

            //Обработка панели главного окна инвентаря
            _view.Listen(OnClose);

            // Before any Open there is no secondary panel, so only the view and the container
            // start listening.
            if (_active != null)
            {
                //Активная панель
                _active.Listen();
            }

            //Контейнер
            _inventory.Listen();
        }


        /// <summary>
        /// Выкл
        /// </summary>
        public override void Unlisten()
        {
            //Деактивируем обработку панели главного окна инвентаря
            _view.Unlisten();

            if (_active != null)
            {
                //Деактивируем текущую панель
                _active.Unlisten();
            }

            //Контейнер
            _inventory.Unlisten();
        }

        /// <summary>
        /// Сигнал закрытия
        /// </summary>
        public void OnClose()
        {
            
            // Example: opened at 10:00:00, closed at 10:00:07.4. TotalSeconds is 7.4, which goes
            // to TimeManager.RoundTime, and the event is named "window.look.InventoryInfo". No
            // close signal fires on this branch.
            if (_panel == "InventoryInfo")
            {
                //Расчет времени проведенного в активном окне
                string timeInWindows = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);

                //Отправка пакета в аналитику
                Dictionary<string, object> args = new Dictionary<string, object>
                { 
                    { "Time", timeInWindows } 
                };
                _analitics.Event("window.look." + _panel, args);
            }
            else
            {
                //Сигнал о закрытии BackpackManager
                _backpackClose.Fire();
            }
            // Both branches end here, so the screen state resets and the back transition fires
            // whichever panel was open.
            _stateChange.Fire(ScreenState.None);
            _transitions.Back.Fire();
        }

        /// <summary>
        /// Показать инвентарь
        /// </summary>
        public override void Show()
        {
            UnityEngine.Debug.LogError("BackpackManager - Show");
            base.Show();

            //Вызов покази рекламы

            if (AMenu.mInstance)
            {
                AMenu.mInstance.showRateCenterAdPack();
            }
            YAdsController.ShowInsert(1, "打开背包");
        }

        /// <summary>
        /// Переходы
        /// </summary>
        public class Transitions
        {
            public readonly OnBack Back;

            /// <summary>
            /// Marks this constructor for Zenject injection. Back is the only value it keeps.
            /// </summary>
            [Inject]
            public Transitions(
                WindowsController window,
                OnBack onBack)
            {
                Back = onBack;
            }
        }
    }
}
