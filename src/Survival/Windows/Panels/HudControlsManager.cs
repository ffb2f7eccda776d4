/*
 * Runs the main HUD controls. The constructor sorts the injected activities by descending priority
 * and registers screen-state and activity-use observables with the ObserverManager. Listen is
 * guarded by _listen, so repeated calls do nothing. It resets the screen state to None and wires
 * the view's buttons. The pause, backpack and crafting buttons set the screen state and open their
 * windows through Transitions, unless an activity is in use. Each Step counts down the two-minute
 * dublon chest, then either feeds press power to the held activity or picks the first applicable
 * activity and shows its icon. Opening the chest plays a rewarded advert that grants dublons.
 */
using System;
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Localization.Controllers;
using LoadLevelManager;
using Other.UISupport;
using Observer;
using Observer.Models;
using Spreadsheets.Stepables;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.EventSystems;
using Survival.Views.PrimitiveView.Models;
using Other;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Survival.Windows.Panels
{
    public class HudControlsManager : IPanel, IStepable, IHud
    {
        /// <summary>
        /// Resolves the window open signals once, when the injector builds this object, and keeps
        /// them for the button handlers.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<PauseManager> Pause;
            public readonly OpenSignal<CraftingManager, string> Crafting;
            public readonly OpenSignal<BackpackManager, string> Backpack;

            [Inject]
            public Transitions(WindowsController window)
            {
                Pause = window.Window<PauseManager>();
                Crafting = window.Window<CraftingManager, string>();
                Backpack = window.Window<BackpackManager, string>();
            }
        }

        private readonly JoysPlayer _player;
        private readonly StatusManager _status;
        private readonly UIHudControlsPanel _view;
        private readonly IActivity[] _activities;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly ScreenStateChange _screenState;
        private readonly Swimming _onSwimming;
        private ScreenState _opened;
        /// <summary>
        /// Tap-style activity, acted on when the press is released. It is cleared when the chosen
        /// activity is a lerp, which goes to _currentLerp instead.
        /// </summary>
        private IActivity _activity;
        /// <summary>
        /// Hold-style activity. While its IsUse is true, Step feeds it press power every frame.
        /// </summary>
        private IActivityLerp _currentLerp;
        private bool _pressed;
        /// <summary>
        /// Records that power was applied, so exactly one Release follows a hold.
        /// </summary>
        private bool _lastPressed;
        private readonly AddSpecialItem _addSpecial;
        private readonly RemoveSpecialItem _removeSpecial;
        private readonly PaidAdvertise _advertise;
        private readonly BannerController _banner;
        private readonly LocalizationManager _localization;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsManager _statisticsManager;
        private SaveGameManager _saveGame;
        /// <summary>
        /// Both values are read and written through the properties below, so every change goes
        /// through the registered observables.
        /// </summary>
        private Observable<ScreenState> _observableScreenState = new Observable<ScreenState>("ScreenState", true);
        private Observable<bool> _observableIsUseActivity = new Observable<bool>("UseActivity", true);
        private readonly ObserverManager _observerManager;
        private readonly ScreenMessage _addItemToScreen;
        private readonly LevelManager _levelManager;

        private bool _listen;

        private bool _dublonActive;
        /// <summary>
        /// Moment the chest offer expires, set two minutes after the Dublon item arrives.
        /// </summary>
        private DateTime _dublonTimeOut;
        /// <summary>
        /// True when no dublon has been collected before, which fixes the reward at 150.
        /// </summary>
        private bool _firstChest;
        /// <summary>
        /// Time of the last Listen, used to report how long the screen stayed open.
        /// </summary>
        private DateTime _openTime;

        public HudControlsManager(UIHudControlsPanel view, JoysPlayer player, StatusManager status, AnalyticsManager analytics, List<IActivity> activities, Swimming onSwimming, Transitions transitions,
            HideBeltBar onHideBeltBar, ScreenStateChange screenState, SaveGameManager saveGame, AddSpecialItem getSpecial, RemoveSpecialItem useSpecial, PaidAdvertise advertise, BannerController banner,
            LocalizationManager localization, StatisticsAdd statisticsAdd, StatisticsManager statisticsManager, ObserverManager observerManager, ScreenMessage addItemToScreen, LevelManager levelManager)
        {
            _view = view;
            _player = player;
            _status = status;
            _analytics = analytics;
            _onSwimming = onSwimming;
            _transitions = transitions;
            _onHideBeltBar = onHideBeltBar;
            _screenState = screenState;
            _saveGame = saveGame;
            _addSpecial = getSpecial;
            _removeSpecial = useSpecial;
            _advertise = advertise;
            _banner = banner;
            _localization = localization;
            _statisticsAdd = statisticsAdd;
            _statisticsManager = statisticsManager;
            _observerManager = observerManager;
            _addItemToScreen = addItemToScreen;
            _levelManager = levelManager;
            // Negating CompareTo sorts in descending order. For example, priorities 1, 5, 3 become
            // 5, 3, 1, so Step tries the highest priority first.
            activities.Sort((a, b) => -a.Priority.CompareTo(b.Priority));
            _activities = activities.ToArray();

            _observerManager.RegisterObservable(_observableIsUseActivity);
            _observerManager.RegisterObservable(_observableScreenState);

            // Added once here and not removed in Unlisten, so item pop-ups keep showing while the
            // controls are not listening.
            _addItemToScreen.Listen(_view.ShowItemGet);
        }

        public string Uid { get { return "Controls"; } }

        private ScreenState _state
        {
            get { return _observableScreenState.Value; }
            set { _observableScreenState.SetValue(value); }
        }

        private bool _isUseActivity
        {
            get { return _observableIsUseActivity.Value; }
            set { _observableIsUseActivity.SetValue(value); }
        }

        public void Attach(Transform parent)
        {
            Debug.Log("HudControlsManager Attach");
            _view.Attach(parent);
        }

        public void Detach()
        {
            Debug.Log("HudControlsManager Detach");
            _view.Detach();
        }

        public void Listen()
        {
            if (_listen)
            {
                return;
            }

            _listen = true;
            _screenState.Listen(_view.OnScreenStateChange);
            // Each Listen starts from ScreenState.None and broadcasts it, so views leave any
            // screen state from before.
            _state = ScreenState.None;

            _screenState.Fire(_state);
            _view.Listen(_player, OnPause, OnMap, OnBackpack, OnCrafting, OnAction, OnPress, OnDubli);

            _onSwimming.Listen(OnSwimming);
            _onHideBeltBar.Listen(_view.OnHideBelt);

            _addSpecial.Listen(OnAddSpecial);

            _openTime = DateTime.Now;
        }

        public void Unlisten()
        {
            if (_listen == false)
            {
                return;
            }
            
            _listen = false;
            _view.Unlisten();
            _screenState.Unlisten(_view.OnScreenStateChange);
            _onSwimming.Unlisten(OnSwimming);
            _onHideBeltBar.Unlisten(_view.OnHideBelt);
            _addSpecial.Unlisten(OnAddSpecial);

            // Seconds between Listen and Unlisten, rounded by TimeManager for the look-time event.
            var t = TimeManager.RoundTime((DateTime.Now - _openTime).TotalSeconds);

            var p = new System.Collections.Generic.Dictionary<string, object>
            {
                {"Time", t}
            };

            _analytics.Event("window.look.Main", p);
        }

        private void OnMap()
        {
            _statisticsAdd.Fire("button.click.map", 1);
            _levelManager.LoadScene("Map");
        }

        /// <summary>
        /// Only the special item named Dublon starts the chest. It counts as the first chest when
        /// there is no statistic entry or its total is 0. Either way a two-minute window opens and
        /// DublonTick counts it down.
        /// </summary>
        private void OnAddSpecial(string obj)
        {
            Debug.Log("HudControlsManager OnAddSpecial");

            if (obj != "Dublon")
            {
                return;
            }

            var entry = _statisticsManager.GetEntry("player.collected.dublon");

            _firstChest = entry == null || entry.Total == 0;

            _dublonActive = true;
            _dublonTimeOut = DateTime.Now.AddMinutes(2);

            _view.SetDublonButton(true);

            if (_firstChest == true)
            {
                _view.ShowDublonDescription();
            }
        }

        private void OnDubli()
        {
            Debug.Log("HudControlsManager: OnDubli");

            AMenu.mInstance.showRateCenterAd();
            // The video controller is asked only when the paid advert failed, so the chest pays
            // once.
            if (_advertise.Show(Advertise.GlobalRewarded, OnCompleteVideo) <= AdvertiseResult.Skip)
            {
                return;
            }
            // This call uses the parameterless OnCompleteVideo overload, which grants the reward
            // without checking a result.
            YAdsController.ShowVideo(6, "开箱子", OnCompleteVideo);
        }

        /// <summary>
        /// Only Ok pays out and ends the offer. Every failure result just closes the chest prompt,
        /// and the offer stays active until DublonTick expires it.
        /// </summary>
        private void OnCompleteVideo(AdvertiseResult obj)
        {
            switch (obj)
            {
                case AdvertiseResult.Ok:
                    int count;

                    if (_firstChest == true)
                    {
                        count = 150;
                    }
                    else
                    {
                        // Unity's integer Random.Range excludes the upper bound, so a later chest
                        // grants 10 to 54 dublons.
                        count = UnityEngine.Random.Range(10, 55);
                    }

                    _saveGame.GetPlayer().Dublon += count;
                    _statisticsAdd.Fire("player.collected.dublon", count);
                    _removeSpecial.Fire("Dublon");

                    var p = new System.Collections.Generic.Dictionary<string, object>
                    {
                        {"button", "click"}
                    };

                    _analytics.Event("special.item.dublon", p);
                    _dublonActive = false;
                    _view.SetDublonButton(false);
                    _view.ShowItemGet(new ItemAdd(UISupport.GetSprite("coins_chest_01"), $"+{count} {_localization.Get("Dublon", "Name")}"));

                    break;
                case AdvertiseResult.NotReady:
                    _view.DublonClose();
                    break;
                case AdvertiseResult.Error:
                    _view.DublonClose();
                    break;
                case AdvertiseResult.Edge:
                    _view.DublonClose();
                    break;
                case AdvertiseResult.Skip:
                    _view.DublonClose();
                    break;
                // Any result not listed above throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(obj), obj, null);
            }
        }

        private void OnPause()
        {
            Debug.Log("HudControlsManager OnPause");

            // While an activity is in use, the pause, backpack and crafting buttons do nothing.
            if (_isUseActivity == true)
            {
                return;
            }

            _state = ScreenState.Pause;
            _screenState.Fire(_state);

            _analytics.Event("ui.open", new Dictionary<string, object> { {"name", "pause.open"}});
            _transitions.Pause.Fire();
        }

        private void OnBackpack()
        {
            Debug.Log("HudControlsManager OnBackpack");
            if (_isUseActivity == true)
            {
                return;
            }

            _state = ScreenState.Backpack;
            _screenState.Fire(_state);

            _analytics.Event("ui.open", new Dictionary<string, object> { { "name", "backpack.open" } });
            _transitions.Backpack.Fire("InventoryInfo");
        }

        private void OnCrafting()
        {
            Debug.Log("HudControlsManager OnCrafting");
            if (_isUseActivity == true)
            {
                return;
            }

            _state = ScreenState.Crafting;
            _screenState.Fire(_state);

            _analytics.Event("ui.open", new Dictionary<string, object> { { "name", "crafting.open" } });
            _transitions.Crafting.Fire(string.Empty);
        }

        public void Step()
        {
            DublonTick();

            // Keeps the use observable equal to whether the current lerp is in use, writing only
            // when the two differ.
            if (_isUseActivity != (_currentLerp != null && _currentLerp.IsUse()))
            {
                _isUseActivity = !_isUseActivity;
            }

            if (_isUseActivity)
            {
                if (_pressed)
                {
                    // Press returns the power shown in the view. The view is reset to 0 on
                    // release.
                    float power = _currentLerp.Press();
                    _view.SetPower(power);
                    _lastPressed = true;
                }
                else if (_lastPressed)
                {
                    _currentLerp.Release();
                    _lastPressed = false;
                    _view.SetPower(0f);
                }

                // A lerp that no longer applies to the current screen is dropped, and the next
                // Step that is not in use picks a new activity.
                if (!_currentLerp.IsActual(_opened))
                {
                    _currentLerp = null;
                }
            }
            else
            {
                // The first activity in priority order whose IsActual accepts the screen wins.
                // When none applies, _activity stays null and the action icon keeps its last
                // image.
                _activity = null;

                foreach (IActivity activity in _activities)
                {
                    if (activity.IsActual(_opened))
                    {
                        _activity = activity;

                        // A different winner clears the old lerp so it cannot be pressed again.
                        if (_currentLerp != null && _activity != _currentLerp)
                        {
                            _currentLerp = null;
                        }

                        _view.SetAction(activity.Icon);
                        break;
                    }
                }

                // A winning lerp moves to _currentLerp and leaves _activity null, so a tap release
                // does not act on it.
                if (_activity is IActivityLerp)
                {
                    _currentLerp = (IActivityLerp) _activity;
                    _activity = null;
                }
            }
        }

        /// <summary>
        /// Shows the remaining time as minutes and seconds. For example, 95 seconds left shows
        /// 01:35. Once less than one whole second remains, the chest is removed, a fail event is
        /// sent and the button is hidden.
        /// </summary>
        private void DublonTick()
        {
            if (_dublonActive == false)
            {
                return;
            }

            var t = _dublonTimeOut - DateTime.Now;

            if ((int)t.TotalSeconds > 0)
            {
                _view.SetDublonTime($"{(int)t.TotalMinutes:00}:{t.Seconds:00}");
            }
            else
            {
                _removeSpecial.Fire("Dublon");
                var p = new System.Collections.Generic.Dictionary<string, object>
                {
                    {"button", "fail"}
                };

                _analytics.Event("special.item.dublon", p);
                _dublonActive = false;
                _view.SetDublonButton(false);
            }
        }

        /// <summary>
        /// Any swimming change, on or off, drops the held activity and clears the power display.
        /// </summary>
        private void OnSwimming(bool obj)
        {
            Debug.Log("HudControlsManager OnSwimming");
            _currentLerp = null;
            _lastPressed = false;
            _view.SetPower(0f);
        }

        private void OnAction()
        {
        }

        /// <summary>
        /// A press starts the current lerp through Act, and a release acts on the tap activity, so
        /// tap actions fire when the finger lifts. _pressed is stored first so the next Step feeds
        /// power.
        /// </summary>
        private void OnPress(bool press, PointerEventData eventData)
        {
            Debug.Log("HudControlsManager OnPress");
            _pressed = press;
            _view.LookTouchpad.OnActivityPresed(eventData, 0.4f);

            if (press == true)
            {
                if (_currentLerp != null)
                {
                    _currentLerp.Act();
                }
            }
            else if (_activity != null)
            {
                _activity.Act();
            }
        }

        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        /// <summary>
        /// Same payout as the Ok branch of the overload above, without a result check.
        /// </summary>
        private void OnCompleteVideo()
        {
            int count;

            if (_firstChest == true)
            {
                count = 150;
            }
            else
            {
                count = UnityEngine.Random.Range(10, 55);
            }

            _saveGame.GetPlayer().Dublon += count;
            _statisticsAdd.Fire("player.collected.dublon", count);
            _removeSpecial.Fire("Dublon");

            var p = new System.Collections.Generic.Dictionary<string, object>
            {
                {"button", "click"}
            };

            _analytics.Event("special.item.dublon", p);
            _dublonActive = false;
            _view.SetDublonButton(false);
            _view.ShowItemGet(new ItemAdd(UISupport.GetSprite("coins_chest_01"), $"+{count} {_localization.Get("Dublon", "Name")}"));
        }
    }
}
