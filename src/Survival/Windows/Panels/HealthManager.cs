/*
 * Runs the hunger and thirst status bar. Every Step redraws the bar and turns each status into a
 * fill fraction. The first time either fraction drops below 0.7, a rewarded advert is preloaded.
 * Each restore button is shown, and a show or hide signal fired, depending on whether its status
 * is below 0.5. Pressing a restore button stores that status in _currentStatus and starts an
 * advert. On success the status gains half its maximum, capped at full, and an analytics event is
 * sent. Listen and Unlisten hook the view's button and the StatusManager.
 */
using System;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Interfaces;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Debug = UnityEngine.Debug;
using Survival.Widgets;
using Survival.Widgets.Enums;
using UnityEngine;
using Survival.Widgets.UI.Button;

namespace Survival.Windows.Panels
{
    public class HealthManager : IPanel, IStepable, IHud
    {
        private readonly UIHudStatusBar _view;
        private readonly PlayerStatus _statusPlayer;
        private readonly PaidAdvertise _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly StatusSignals _statusSignals;
        private readonly StatusManager _statusManager;

        private RestoringType _restoringType;
        /// <summary>
        /// Set by the first preload in Step and never cleared here, so Step preloads at most once.
        /// Later preloads come only from OnWatch on NotReady.
        /// </summary>
        private bool _preloaded;
        private float _currentHungre;
        private float _currentThirst;
        /// <summary>
        /// Thresholds and gain are fractions of each status's maximum: preload below 0.7, button
        /// below 0.5, and a gain of 0.5.
        /// </summary>
        private float _preloadPercent = 0.7f;
        private float _showButtonPercent = 0.5f;
        private float _restoringPercent = 0.5f;
        /// <summary>
        /// Status whose restore button was pressed most recently. Completion callbacks read it, so
        /// a later press changes which status the reward goes to.
        /// </summary>
        private Status _currentStatus;
        private bool _showVideo;

        public HealthManager(UIHudStatusBar view, PlayerStatus statusPlayer, PaidAdvertise advertise, AnalyticsManager analytics, StatusSignals statusSignals, StatusManager statusManager)
        {
            _view = view;
            _statusPlayer = statusPlayer;
            _advertise = advertise;
            _analytics = analytics;
            _statusSignals = statusSignals;
            _statusManager = statusManager;
        }

        public string Uid { get { return "Health"; } }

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
            _view.Listen(OnRestoringButton);
            _statusManager.Listen();
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _statusManager.Unlisten();
        }

        /// <summary>
        /// The bar stops stepping whenever its view is inactive in the hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        public void Step()
        {
            _view.Refresh(_statusPlayer);

            // The float cast makes the division fractional. For example, 30 of 100 gives 0.3, not
            // the integer 0.
            _currentHungre = (float) _statusPlayer.Hunger.Value/_statusPlayer.Hunger.Maximum;

            if (_currentHungre < _preloadPercent && _preloaded == false)
            {
                _advertise.Preload(Advertise.GlobalRewarded);
                _preloaded = true;
            }

            // Show or Hide fires on every Step, not only on change, so listeners get the same call
            // repeatedly.
            if (_currentHungre < _showButtonPercent)
            {
                _view.HungerRestoringActive(true);
                _statusSignals.Show.Fire(_statusPlayer.Hunger.Uid);
            }
            else
            {
                _view.HungerRestoringActive(false);
                _statusSignals.Hide.Fire(_statusPlayer.Hunger.Uid);
            }

            _currentThirst = (float) _statusPlayer.Thirst.Value/_statusPlayer.Thirst.Maximum;

            if(_currentThirst < _preloadPercent && _preloaded == false)
            {
                _advertise.Preload(Advertise.GlobalRewarded);
                _preloaded = true;
            }

            if(_currentThirst < _showButtonPercent)
            {
                _view.ThirstRestoringActive(true);
                _statusSignals.Show.Fire(_statusPlayer.Thirst.Uid);
            }
            else
            {
                _view.ThirstRestoringActive(false);
                _statusSignals.Hide.Fire(_statusPlayer.Thirst.Uid);
            }
        }

        /// <summary>
        /// Only Hunger and Thirst are valid. Any other value throws before an advert is requested.
        /// </summary>
        private void OnRestoringButton(RestoringType kind, UISimpleButton button)
        {
            switch (kind)
            {
                case RestoringType.Hunger:
                    _currentStatus = _statusPlayer.Hunger;
                    break;
                case RestoringType.Thirst:
                    _currentStatus = _statusPlayer.Thirst;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
            }

            OnWatch(kind, button);
        }

        private void OnWatch(RestoringType type, UISimpleButton button)
        {
            // The lambda keeps the pressed button so the completion handler receives it with the
            // result.
            AdvertiseResult advertiseResult = _advertise.Show(Advertise.GlobalRewarded, x=> OnCompleteVideo(x,button));
            Debug.Log("[Restore] Result: " + advertiseResult);

            // Results ordered after Skip are failures: NotReady triggers a new preload and every
            // other failure locks the button for that type. Only then is the Android video shown,
            // so one press plays one ad and restores once.
            if(advertiseResult > AdvertiseResult.Skip)
            {
                if(advertiseResult == AdvertiseResult.NotReady)
                {
                    _advertise.Preload(Advertise.GlobalRewarded);
                }
                else
                {
                    ButtonLocked(type);
                }
            }
            else
            {
                return;
            }

            Debug.Log("HealthManager: OnWatch");
            AMenu.mInstance.showRateCenterAd();
            // This call uses the parameterless OnCompleteVideo overload, so the restore here does
            // not check a result.
            YAdsController.ShowVideo(3, "补充健康", OnCompleteVideo);
        }

        /// <summary>
        /// Completion for the paid advert. Any result other than Ok leaves the status unchanged.
        /// </summary>
        private void OnCompleteVideo(AdvertiseResult result, UISimpleButton button)
        {
            if (result != AdvertiseResult.Ok)
            {
                return;
            }

            // Adds half the maximum and caps at full. Value 30 of 100 gives min(0.3 + 0.5, 1) =
            // 0.8, so 80. Value 70 gives min(1.2, 1) = 1, so 100. The int cast drops any fraction.
            _currentStatus.SetValue((int) (_currentStatus.Maximum*Mathf.Min((float) _currentStatus.Value/_currentStatus.Maximum + _restoringPercent, 1f)));

            var p = new System.Collections.Generic.Dictionary<string, object>
            {
                {"restoretype", _currentStatus.Uid}
            };

            _analytics.Event("player.status.restore", p);
        }

        /// <summary>
        /// Any type other than Hunger locks the thirst button.
        /// </summary>
        private void ButtonLocked(RestoringType type)
        {
            if (type == RestoringType.Hunger)
            {
                _view.HungerRestoringLocked();
            }
            else
            {
                _view.ThirstRestoringLocked();
            }
        }

        /// <summary>
        /// Same restore and analytics event as the overload above, without a result check.
        /// </summary>
        private void OnCompleteVideo()
        {
            _currentStatus.SetValue((int)(_currentStatus.Maximum * Mathf.Min((float)_currentStatus.Value / _currentStatus.Maximum + _restoringPercent, 1f)));

            var p = new System.Collections.Generic.Dictionary<string, object>
            {
                {"restoretype", _currentStatus.Uid}
            };

            _analytics.Event("player.status.restore", p);
        }
    }
}
