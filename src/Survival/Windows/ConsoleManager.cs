/*
 * A HUD panel that shows a short message whenever an item is gained. The constructor subscribes
 * Show to the add-item signal and SetLable to the language-change signal, then sets the label once
 * so it is localized from the start. Show looks the item up in the items database and hands its
 * icon, localized name and count to the view. Listen and Unlisten are empty, so these
 * subscriptions stay active whether or not the panel is listening.
 */
using System;
using Other;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Views;
using Zenject;

namespace Survival.Windows
{
    public class ConsoleManager : IPanel, IHud
    {
        private readonly UIConsoleView _view;
        private readonly Things.Models.Items _db;
        private readonly LocalizationManager _localization;
        private readonly AddMessage _addMessage;
        private readonly AddItemMessage _addItemMessage;
        private readonly Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged _languageChanged;

        /// <summary>
        /// Never set or read in this class.
        /// </summary>
        private bool _listen;

        /// <summary>
        /// Фабрика
        /// </summary>
        public ConsoleManager
        (
            UIConsoleView view,
            Things.Models.Items db,
            LocalizationManager localization,
            AddItemMessage addItemMessage,
            Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged languageChanged
        )
        {
            _view = view;
            _db = db;
            _localization = localization;
            _addItemMessage = addItemMessage;
            _languageChanged = languageChanged;
            _addItemMessage.Listen(Show);
            _languageChanged.Listen(SetLable);
            // Called once here because the language-change signal only covers later changes.
            SetLable();
        }

        /// <summary>
        /// Уникальное имя
        /// </summary>
        public string Uid
        {
            get
            {
                // Fixed Uid that identifies this panel among the HUD panels.
                return "Console";
            }
        }

        /// <summary>
        /// Установка локали
        /// </summary>
        private void SetLable()
        {
            // The format string comes from the "Console" section under the key "GainedItemFormat",
            // and the view applies it.
            _view.SetLable(_localization.Get("Console", "GainedItemFormat"));
        }

        /// <summary>
        /// Показать
        /// </summary>
        private void Show(ThingType item, int count)
        {
            D.Log("ShowConsole");
            Item info = _db.Get(item);
            // The item's Uid string is the localization section, and "Name" is the key. Count is
            // passed through unchanged.
            _view.Show(info.Icon, _localization.Get(info.Uid.Uid, "Name"), count);
        }

        /// <summary>
        /// Прикрепить к родителю
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        /// <summary>
        /// Открепить от родителя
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
        }

        /// <summary>
        /// Выключить
        /// </summary>
        public void Unlisten()
        {
        }
    }


}
