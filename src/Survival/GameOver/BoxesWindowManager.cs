/*
 * Builds the game-over reward boxes, one BoxView for each configured BoxKind. Each box holds an
 * ingredient drawn from the saved player's inventory or, once that runs short, from the configured
 * list. The boxes appear one after another. Opening a box appends its ingredient to the SavedItems
 * of the PlayerJson loaded in Initialize. That same instance is written back on restart, with a
 * bonus added when a statistic has a set value. The next scene is then chosen from the respawn
 * type.
 */
using System;
using System.Collections.Generic;
using Acme.Advertising;
using Acme.Advertising.Enums;
using Acme.Advertising.Signals;
using Acme.Analytics;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using DG.Tweening;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Survival.Controllers;
using UnityEngine;
using Containers.Models;
using Things.Models;
using ThingType = Things.Models.ThingType;
using Acme.Cloud.DataService.Interfaces;
using Things;
using System.Linq;

namespace Survival.GameOver
{
    public class BoxesWindowManager : AbstractWindowManager
    {
        #region Fields

        private readonly PaidAdvertise _advertise;
        private readonly RegularAdvertise _regularAdvertise;
        private readonly BannerController _banner;
        private readonly OnComplete _onComplete;
        private readonly LevelManager _levelManager;
        private readonly Items _db;
        private readonly BoxesWindowView _view;
        private readonly Settings _settings;
        private readonly BoxView _prefab;
        private readonly List<BoxView> _boxes = new List<BoxView>();
        private readonly IDataService _service;
        private readonly AnalyticsManager _analitics;
        /// <summary>
        /// Box indices already reported, so each box sends its analytics event at most once.
        /// </summary>
        private readonly List<int> _analyticsEvent = new List<int>();
        private readonly StatisticsManager _statisticsManager;
        private Ingredient[] _ingredientsList;
        private PlayerJson _playerJson;
        /// <summary>
        /// Index of the box whose video result OnCompleteVideo applies.
        /// </summary>
        private int _selected;
        /// <summary>
        /// Starts at random for each window and is incremented for each draw, so boxes built in
        /// the same frame get different random sequences.
        /// </summary>
        private int _seed = new System.Random().Next();
        private static bool HasInternet => Application.internetReachability != NetworkReachability.NotReachable;

        #endregion


        # region ClassLifeCycles

        /// <summary>
        /// The order of Boxes sets each box's index. Ingredients is the pool used when the
        /// inventory runs short. NewbieBonusIngredients are added on save when the bonus condition
        /// holds.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public BoxKind[] Boxes;
            public Ingredient[] Ingredients;
            public Ingredient[] NewbieBonusIngredients;
        }

        public BoxesWindowManager(
            LevelManager levelManager,
            Items db,
            BoxesWindowView view,
            Settings settings,
            BoxView prefab,
            PaidAdvertise advertise,
            RegularAdvertise regularAdvertise,
            BannerController banner,
            IDataService service,
            AnalyticsManager analitics,
            StatisticsManager statisticsManager)
            : base(view)
        {
            _levelManager = levelManager;
            _db = db;
            _view = view;
            _settings = settings;
            _prefab = prefab;
            _advertise = advertise;
            _regularAdvertise = regularAdvertise;
            _banner = banner;
            _service = service;
            _analitics = analitics;
            _statisticsManager = statisticsManager;
            Initialize();
        }
        #endregion


        #region Methods

        private void Initialize()
        {
            var count = 0;
            _playerJson = _service.GetObject<PlayerJson>("Player.Data");
            var playerInventory = new CellsData();
            // Flattens the cells of every saved container into one list.
            foreach (var storage in _playerJson.Containers)
            {
                playerInventory.AddRange(storage.C);
            }

            // Cells with an empty U are removed, so only occupied cells can be drawn.
            if (playerInventory != null)
                playerInventory.Cells = playerInventory.Cells.Where(cell => cell.U != string.Empty).ToList();

            var cellsData = new CellsData(_settings.Ingredients);
            // With no occupied cells, SavedItems starts as a new empty list. Otherwise the loaded
            // items are kept, and rewards are appended to them.
            if (playerInventory == null || playerInventory.Cells.Count <= 0) _playerJson.SavedItems = new List<Ingredient>();

            _ingredientsList = new Ingredient[_settings.Boxes.Length];
            foreach (var kind in _settings.Boxes)
            {
                var box = _view.Create(_prefab);
                Ingredient item = null;
                // Needs at least two cells, one of them not a hook; drawing removes the cell, so
                // later boxes may fall back to the configured list once it runs low.
                if (playerInventory != null && playerInventory.Cells.Count > 1 && playerInventory.Cells.Any(cell => cell.U != "Hook"))
                {
                    // For example, cells Hook and Plank give Plank to the first box. That leaves
                    // only Hook, so the second box draws from the configured list.
                    item = GetRandomItemInInventory(playerInventory);
                }
                else
                {
                    item = GetRandomItem(cellsData);
                }

                // The database entry supplies the icon shown on the box.
                item.Item = _db.Get(item.Thing);
                _ingredientsList[count] = item;

                box.Set(count, kind == BoxKind.Video, item.Item.Icon, $"{item.Amount}");
                _boxes.Add(box);
                count++;
                box.gameObject.SetActive(false);
            }

            // The first box appears after 1 second and each next one 0.2 seconds later. Three
            // boxes appear at 1.0, 1.2 and 1.4 seconds.
            var time = 1f;
            foreach (var box in _boxes)
            {
                DOVirtual.DelayedCall(time, delegate { box.gameObject.SetActive(true); });
                time += 0.2f;
            }

            if (!HasInternet)
            {
                _view.NoInternet();
            }
        }

        private Ingredient GetRandomItemInInventory(CellsData cells)
        {
            CellData cell = null;
            var rand = new System.Random(_seed++);
            var index = 0;
            // Rerolls while the cell is a "Hook"; Initialize draws here only while a cell that is
            // not a hook is left.
            do
            {
                index = rand.Next(0, cells.Cells.Count);
                cell = cells.Cells[index];
            } while (cell.U == "Hook");
            // Removing the drawn cell stops one stack from filling two boxes.
            cells.Cells.RemoveAt(index);
            return new Ingredient
            {
                Thing = new ThingType(cell.U),
                Amount = cell.Q
            };
        }

        private Ingredient GetRandomItem(CellsData cells)
        {
            CellData cell;
            var rand = new System.Random(_seed++);
            // The configured list is left unchanged, so two boxes can show the same ingredient.
            // The list needs at least one entry whose U is not "Hook", or this loop does not end.
            do
            {
                cell = cells.Cells[rand.Next(0, cells.Cells.Count)];
            } while (cell.U == "Hook");

            return new Ingredient
            {
                Thing = new ThingType(cell.U),
                Amount = cell.Q
            };
        }

        #endregion


        #region Listeners

        public override void Listen()
        {
            // Each box reports clicks with its own index, which also indexes _ingredientsList.
            _view.Listen(OnRestart);
            foreach (var box in _boxes)
            {
                box.Listen(OnClick, OnComplete);
            }
        }

        public override void Unlisten()
        {
            foreach (var box in _boxes)
            {
                box.Unlisten();
            }

            base.Unlisten();
        }

        #endregion


        #region Events

        private void OnClick(int index)
        {
            if (HasInternet)
            {
                _view.HasInternet();
            }
            // A video box shows no advert here. It enters the result handler directly with
            // Complete.
            if (_boxes[index].Video)
            {
                _selected = index;
                OnCompleteVideo(AdvertiseResult.Complete, _boxes[index]);
            }
            else
            {
                _boxes[index].Open();
                _playerJson.SavedItems.Add(_ingredientsList[index]);
            }

            if (!_analyticsEvent.Contains(index))
            {
                var dic = new Dictionary<string, object>
                {
                    {"BoxVideo", _boxes[index].Video.ToString()},
                    {"BoxPlace", index.ToString()}
                };
                _analitics.Event("GameOver.Boxes", dic);
                _analyticsEvent.Add(index);
            }
        }

        private void OnComplete()
        {
            _view.AddButton();
        }

        /// <summary>
        /// On Complete, the selected box opens and its ingredient is recorded. Any other result
        /// locks the box. In both cases the bonus advert is preloaded again.
        /// </summary>
        private void OnCompleteVideo(AdvertiseResult kind, BoxView box)
        {
            box.IsLoading(false);
            if (kind == AdvertiseResult.Complete)
            {
                _boxes[_selected].Open();
                _playerJson.SavedItems.Add(_ingredientsList[_selected]);
            }
            else
            {
                _boxes[_selected].Locked();
            }

            _advertise.Preload(Advertise.RespawnBoxBonus);
        }

        /// <summary>
        /// The save is written before the window closes. The scene load runs as the Hide callback,
        /// after the window has finished hiding.
        /// </summary>
        private void OnRestart()
        {
            SaveIngredients();
            Unlisten();
            _banner.Hide();
            _regularAdvertise.Show(Advertise.MapToNext, null);
            Hide(GoTo);
        }

        private void GoTo()
        {
            // A dublon respawn loads Map, and every other respawn type loads Game.
            if (_playerJson.RespawnType == RespawnType.Dublon)
            {
                _levelManager.LoadScene("Map");
            }
            else
            {
                _levelManager.LoadScene("Game");
            }
        }

        private void SaveIngredients()
        {
            // The conversions value is read before any deletion and written back afterwards, so it
            // keeps its value through a new-game wipe.
            var convertions = _service.GetInt("conversions", 0);
            if (_playerJson.RespawnType == RespawnType.NewGame)
            {
                // A new game deletes the stored player and builder data. The in-memory
                // _playerJson, with its rewards, is stored again below.
                _service.Delete("Player.Data");
                _service.Delete("Builder.Data");
            }

            _service.SetInt("conversions", convertions);
            // The newbie bonus is added only when this statistic equals exactly 4.
            if (_statisticsManager.Get("Shark.buildDestroy") == 4)
            {
                foreach (var ingredient in _settings.NewbieBonusIngredients)
                {
                    _playerJson.SavedItems.Add(ingredient);
                }
            }

            _service.SetObject("Player.Data", _playerJson);
            _service.Save();
        }

        #endregion


        public enum BoxKind
        {
            Free,
            Video
        }
    }
}
