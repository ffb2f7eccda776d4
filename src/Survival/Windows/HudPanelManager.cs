/*
 * HUD window manager built on PanelWindowManager over the injected IHud panels. As a Zenject
 * IInitializable, Initialize loads the saved game and then checks the "player.gameLaunch"
 * statistic. It shows an interstitial only when that statistic's Total is above 1. Listen and
 * Unlisten add nothing to the base behaviour.
 */
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Other.Editor.Mvc;
using Survival.Controllers;
using Survival.Models;
using Survival.Views;
using UnityEngine;
using Zenject;
using Statistics.Models;

namespace Survival.Windows
{
    /// <summary>
    /// Менеджер панели HUD
    /// Открывает/закрывает все доступные панели
    /// </summary>
    public class HudPanelManager : PanelWindowManager<IHud>, IInitializable
    {
        private readonly SaveGameManager _save;
        private readonly RegularAdvertise _advertise;
        private readonly Statistics.StatisticsManager _statisticsManager;

        /// <summary>
        /// Фабрика для создания
        /// </summary>
        public HudPanelManager
        (
            HudPanelView view,
            List<IHud> panels,
            SaveGameManager save,
            RegularAdvertise advertise,
            Statistics.StatisticsManager statisticsManager
        ) : base(view, panels)
        {
            _save = save;
            _advertise = advertise;
            _statisticsManager = statisticsManager;

        }

        /// <summary>
        /// Показать межстраничку, когда нужно
        /// </summary>
        private void OnFullscreen()
        {
            // The only caller is Initialize.
            _advertise.Show(Advertise.Interstitial);
        }

        public override void Listen()
        {
            base.Listen();
        }

        public override void Unlisten()
        {
            base.Unlisten();
        }

        /// <summary>
        /// Загрузка всех данных из файла
        /// </summary>
        public void Initialize()
        {
            _save.Load();
            StatisticEntry result = _statisticsManager.GetEntry("player.gameLaunch");

            // Example: Total 1 shows no ad, and Total 2 shows the interstitial. A missing entry
            // shows nothing.
            if (result != null && result.Total > 1)
                OnFullscreen();
        }
    }
}
