/*
 * Respawn window shown after death. It shows the player's dublon balance and a respawn price that
 * rises with the global death count. It offers three ways to continue: pay dublons, watch a video,
 * or start a new game. Each way records its choice in RespawnType, marks the player dead and saves
 * through SavePlayer. Paying loads the game scene directly. The video and new-game ways first
 * clear the player's containers and then open the boxes window through Next.
 */
using System;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Statistics.Models;
using Survival.Controllers;
using Survival.GameOver;
using Zenject;
using UnityEngine;

namespace Survival.Windows
{
    public class RespawnWindowManager : AbstractWindowManager
    {
        private readonly RespawnWindowView _view;
        private readonly Transitions _transitions;
        private readonly PlayerManager _playerManager;
        private readonly LocalizationManager _localization;
        private readonly RegularAdvertise _regularAdvertise;
        private readonly PaidAdvertise _advertise;
        private readonly LevelManager _levelManager;
        private readonly AnalyticsManager _analytics;
        private readonly StatisticsManager _statisticsManager;
        private readonly BannerController _banner;
        private PlayerJson _player;
        /// <summary>
        /// The dublon cost of respawning, computed on each Show.
        /// </summary>
        private int _respawnPrice;
        private int _deathCount;

        public RespawnWindowManager(
            RespawnWindowView view,
            Transitions transitions,
            PlayerManager playerManager,
            LocalizationManager localization,
            RegularAdvertise regularAdvertise,
            StatisticsManager statisticsManager,
            BannerController banner,
            PaidAdvertise advertise,
            LevelManager levelManager,
            AnalyticsManager analytics)
            : base(view)
        {
            _view = view;
            _transitions = transitions;
            _playerManager = playerManager;
            _localization = localization;
            _regularAdvertise = regularAdvertise;
            _advertise = advertise;
            _levelManager = levelManager;
            _analytics = analytics;
            _statisticsManager = statisticsManager;
            _banner = banner;

            _regularAdvertise.Preload(Advertise.MapToNext);
            _advertise.Preload(Advertise.RespawnBoxBonus);
        }

        public override void Show()
        {
            _player = _playerManager.GetPlayerJson();

            var deathEntry = _statisticsManager.GetGlobalEntry("player.death");
            // A missing death entry counts as the first death.
            _deathCount = deathEntry != null ? deathEntry.Count : 1;
            // The first death costs 100, and each later death costs 25 more. For example, the
            // third death costs 150.
            _respawnPrice = 100 + (25 * (_deathCount - 1));

            // On the first death, a balance below 100 is raised to 100. That exactly covers the
            // first respawn price.
            if (_deathCount == 1 && _player.Dublon < 100)
            {
                _player.Dublon = 100;
                _analytics.Event("player.dublon.bonus");
            }

            _view.SetPlayerDublon(_player.Dublon);
            _view.SetRespawnPrice(_respawnPrice);
            _view.SetDublonsVisible();

            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, OnDublon, OnNewGame);
            // The first death shows the tutorial layout, and later deaths show the main layout.
            if (_deathCount == 1)
            {
                _view.SetTutorial();
            }
            else
            {
                _view.SetMain();
            }
        }

        private void OnNewGame()
        {
            Debug.Log($"RespawnWindowManager OnNewGame");

            _player.RespawnType = RespawnType.NewGame;

            _playerManager.RemoveAllContainers();
            SavePlayer();

            var analyticsParams = new System.Collections.Generic.Dictionary<string, object>()
            {
                {"type", "NewGame"},
            };
            _analytics.Event("player.respawn", analyticsParams);
            Next();
        }

        /// <summary>
        /// Stops listening, hides the banner and opens the boxes window.
        /// </summary>
        public void Next()
        {
            _view.Unlisten();
            _banner.Hide();
            _transitions.Boxes.Fire();
        }

        private void OnDublon()
        {
            Debug.Log($"RespawnWindowManager OnDublon");

            // The balance must cover the price. For example, 120 dublons against a price of 125
            // blocks the button.
            if (_player.Dublon >= _respawnPrice)
            {
                _banner.Hide();

                _player.Dublon -= _respawnPrice;
                _player.RespawnType = RespawnType.Dublon;

                var analyticsParams = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"type", "Dublon"},
                };
                _analytics.Event("player.respawn", analyticsParams);
                // Unlike the other ways, paying skips the boxes window.
                GoToGame();
            }
            else
            {
                _view.BlockedDublon();
            }
        }

        private void OnVideo()
        {
            Debug.Log($"RespawnWindowManager OnVideo");

            // The video controller is asked only when the paid advert failed, so the completion
            // path runs once.
            if (_advertise.Show(Advertise.RespawnBoxBonus, OnVideoComplete) <= AdvertiseResult.Skip)
            {
                return;
            }
            AMenu.mInstance.showRateCenterAd();
            // The completion callback here goes to the parameterless OnVideoComplete, which always
            // treats the video as watched.
            YAdsController.ShowVideo(1, 
                "保存木筏", 
                () => OnVideoComplete()); 
        }

        /// <summary>
        /// Complete respawns the player. NotAvailable, NotLoaded, Error and Cancel block the video
        /// button. Any other value throws.
        /// </summary>
        private void OnVideoComplete(AdvertiseResult obj)
        {
            switch (obj)
            {
                case AdvertiseResult.Complete:
                {
                    _player.RespawnType = RespawnType.Video;

                    _playerManager.RemoveAllContainers();
                    SavePlayer();

                    var analyticsParams = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"type", "Video"},
                    };
                    _analytics.Event("player.respawn", analyticsParams);
                    Next();
                    break;
                }
                case AdvertiseResult.NotAvailable:
                    _view.BlockedVideo();
                    break;
                case AdvertiseResult.NotLoaded:
                    _view.BlockedVideo();
                    break;
                case AdvertiseResult.Error:
                    _view.BlockedVideo();
                    break;
                case AdvertiseResult.Cancel:
                    _view.BlockedVideo();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(obj), obj, null);
            }
        }

        /// <summary>
        /// Every respawn way passes through here, which marks the player dead, empties SavedItems
        /// and saves.
        /// </summary>
        private void SavePlayer()
        {
            _player.IsDie = true;
            _player.SavedItems = new System.Collections.Generic.List<Things.Models.Ingredient>();
            _playerManager.Save();
        }

        private void GoToGame()
        {
            SavePlayer();
            _levelManager.LoadScene("Game");
        }

        private static void RateUs()
        {
            Application.OpenURL("market://details?id=com.example.app");
        }

        private void OnShare()
        {
            RateUs();
        }

        public class Transitions
        {
            public readonly OpenSignal<BoxesWindowManager> Boxes;

            [Inject]
            public Transitions(WindowsController window)
            {
                Boxes = window.Window<BoxesWindowManager>();
            }
        }

        /// <summary>
        /// Repeats the Complete branch of the overload that takes a result, for callers that report
        /// no result.
        /// </summary>
        private void OnVideoComplete()
        {
            _player.RespawnType = RespawnType.Video;

            _playerManager.RemoveAllContainers();
            SavePlayer();

            var analyticsParams = new System.Collections.Generic.Dictionary<string, object>()
            {
                {"type", "Video"},
            };
            _analytics.Event("player.respawn", analyticsParams);
            Next();
        }
    }
}
