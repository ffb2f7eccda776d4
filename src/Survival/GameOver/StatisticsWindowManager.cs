/*
 * Fills the game-over statistics window when it is shown. It reads three local statistics and the
 * saved death reason, passes them to the view and shows a bottom banner. The Next button stops
 * listening and opens the respawn window. The constructor preloads both adverts that later windows
 * show.
 */
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Localization.Controllers;
using Save.Models;
using Statistics;
using UnityEngine;
using Zenject;
using System.Globalization;
using Survival.Windows;
using Acme.Gui.Signals;

namespace Survival.GameOver
{
    public class StatisticsWindowManager : AbstractWindowManager
    {
        #region Fields

        private readonly StatisticsWindowView _view;
        private readonly Transitions _transitions;
        private readonly IDataService _dataService;
        private readonly LocalizationManager _localization;
        private readonly StatisticsManager _statisticsManager;
        private readonly BannerController _banner;

        #endregion

        #region ClassLifeCycles

        public StatisticsWindowManager(
            StatisticsWindowView view,
            Transitions transitions,
            IDataService dataService,
            LocalizationManager localization,
            RegularAdvertise regularAdvertise,
            StatisticsManager statisticsManager,
            BannerController banner,
            PaidAdvertise advertise)
            : base(view)
        {
            _view = view;
            _transitions = transitions;
            _dataService = dataService;
            _localization = localization;
            _statisticsManager = statisticsManager;
            _banner = banner;

            regularAdvertise.Preload(Advertise.MapToNext);
            advertise.Preload(Advertise.RespawnBoxBonus);
        }

        #endregion

        public override void Show()
        {
            var stat = new List<long>();
            var save = _dataService.GetObject<PlayerJson>("Player.Data");
            // Game time is divided by 15 * 60 and then truncated by the cast below. For example, a
            // total of 2000 gives 2.
            var time = _statisticsManager.GetLocalEntry("player.gameTime").Total / (15 * 60);
            var shark = _statisticsManager.GetLocalEntry("player.sharkKills").Total;
            var items = _statisticsManager.GetLocalEntry("resource.collected.all").Total;
            // The view receives the values in the order time, shark kills, items collected.
            stat.Add((long)time);
            stat.Add((long)shark);
            stat.Add((long)items);

            // The heading text comes from the localized death reason. It is upper-cased with the
            // invariant culture, so the result does not depend on the device locale.
            var key = _localization.Get("GameOver.Reason", save.Death);
            _view.SetHeading(key.ToUpper(CultureInfo.InvariantCulture));

            _view.Show(stat.ToArray());
            _banner.Show(BannerPosition.Bottom);

            base.Show();
        }
        public override void Listen()
        {
            _view.Listen(OnNext);
        }

        #region Events

        private void OnNext()
        {
            // Listening stops before the respawn window opens, so later presses are not handled
            // here.
            _view.Unlisten();
            _transitions.Respawn.Fire();
        }

        private static void RateUs()
        {
            Application.OpenURL("market://details?id=com.example.app");
        }

        private void OnShare()
        {
            RateUs();
        }
        /// <summary>
        /// Opening signals for the respawn and boxes windows, resolved once from WindowsController
        /// when this object is injected.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<RespawnWindowManager> Respawn;

            [Inject]
            public Transitions(WindowsController window)
            {
                Respawn = window.Window<RespawnWindowManager>();
                Boxes = window.Window<BoxesWindowManager>();
            }

            public OpenSignal<BoxesWindowManager> Boxes { get; set; }
        }
        #endregion
    }
}
