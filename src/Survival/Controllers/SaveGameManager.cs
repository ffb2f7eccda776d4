/*
 * Coordinates saving and restoring a survival session. This covers the player record, the Health,
 * Hunger and Thirst stats, built sections, quests, statistics, tutorial and world time. Load is
 * the entry point: it starts a new game, shows the game-over scene, respawns, or restores the
 * saved state. It also sets _playerJson, which Save, TutorialOnDone and the other player-record
 * writers need first. The game saves on level unload, on quit, and through Tick every 15 seconds
 * of real time. Each full save resets the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Construct;
using Construct.Model;
using Containers.Controllers;
using Containers.Models;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Quests;
using Save.Models;
using Statistics;
using Statistics.Signals;
using Survival.Installers;
using Survival.MapEvents;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Other;
using Things.Models;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Survival.Controllers
{
	public class SaveGameManager: ITickable
	{
		private readonly ContainersFactory _containers;
		private readonly Builder _builder;
		private readonly IDataService _dataService;
		private readonly Constructions _constructions;
		private readonly List<Status> _stats;
		private readonly StartIngridients _startIngredients;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly StatisticsInc _statisticsInc;
		private readonly StatisticsManager _statisticsManager;
		private readonly QuestManager _questManager;
		private readonly TutorialManager _tutorial;
		private readonly TutorialStepDone _tutorialStepDone;
		private readonly LevelManager _levelManager;
		private readonly ObserverManager _observerManager;
		private readonly WorldTimeManager _worldTimeManager;
		private readonly PlayerManager _playerManager;
		private readonly UnLoadLevel _unLoadLevel;
		private readonly MapEventsManager _eventsManager;

		/// <summary>
		/// Real time of the last save, which the autosave interval counts from.
		/// </summary>
		private double _previous;
		private PlayerJson _playerJson;
		private Action<string> _stepDone;
		private Observer.Interfaces.IObserver<float> _worldTime;
		private Observer.Interfaces.IObserver<float> _totalPlayerTime;

		public SaveGameManager(ContainersFactory containers,
			Builder builder, IDataService dataService,
			Constructions constructions, List<Status> stats,
			StartIngridients startIngredients,
			StatisticsAdd statisticsAdd, StatisticsInc statisticsInc,
			StatisticsManager statisticsManager, QuestManager questManager,
			TutorialManager tutorial, TutorialStepDone tutorialStepDone,
			LevelManager levelManager, ObserverManager observerManager,
			WorldTimeManager worldTimeManager, PlayerManager playerManager,
			UnLoadLevel unLoadLevel, MapEventsManager eventsManager)
		{
			_containers = containers;
			_builder = builder;
			_dataService = dataService;
			_constructions = constructions;
			_stats = stats;
			_startIngredients = startIngredients;
			// Starting the timer here delays the first autosave by a full interval after
			// construction.
			_previous = Time.realtimeSinceStartup;
			_statisticsAdd = statisticsAdd;
			_statisticsInc = statisticsInc;
			_statisticsManager = statisticsManager;
			_questManager = questManager;
			_tutorial = tutorial;
			_tutorialStepDone = tutorialStepDone;
			_levelManager = levelManager;
			_observerManager = observerManager;
			_worldTimeManager = worldTimeManager;
			_playerManager = playerManager;
			AMenu.setPlayerManager(playerManager);
			_unLoadLevel = unLoadLevel;
			_eventsManager = eventsManager;

			_tutorial.OnDoneTutorial += TutorialOnDone;
			SurvivalInstaller.OnQuit += SurvivalInstallerOnOnQuit;

			_worldTime = _observerManager.GetObserver<float>("WorldTime");
			_totalPlayerTime = _observerManager.GetObserver<float>("TotalPlayerTime");

			// The unload handler saves and then unsubscribes itself, so it runs once per
			// subscription.
			_unLoadLevel.Listen(Dispose);
		}

		private void Dispose()
		{
			Save();
			_unLoadLevel.Unlisten(Dispose);
		}

		private void SurvivalInstallerOnOnQuit()
		{
			Save();
		}

		private void TutorialOnDone()
		{
			_playerJson.IsDoneTutorial = true;
		}

		public bool HasSave =>
			_dataService.GetBool("SaveGameIs");

		private bool HasIngredients =>
			_dataService.GetBool("IngredientsIs");

		public PlayerJson GetPlayer()
		{
			return _playerJson;
		}

		/// <summary>
		/// Needs a Movement object in the scene and stats with the uids Health, Hunger and Thirst;
		/// First throws if any stat is absent.
		/// </summary>
		public void Save()
		{
			Debug.Log("Save");
			_builder.Save();

			var player = Object.FindObjectOfType<Movement>();
			_playerJson.Position = player.transform.position;
			_playerJson.Health = _stats.First(x => x.Uid == "Health").Value;
			_playerJson.Hunger = _stats.First(x => x.Uid == "Hunger").Value;
			_playerJson.Thirst = _stats.First(x => x.Uid == "Thirst").Value;
			_playerJson.CurrentWorldTime = _worldTime.Value;
			_playerJson.TotalPlayerTime = _totalPlayerTime.Value;

			_playerManager.Save();
			_statisticsManager.SaveLocal();
			_questManager.Save();

			// GameSettings.Load later compares this version with 1.2 to decide the default
			// graphics mode.
			_dataService.SetString("Save.Version", Application.version);
			_previous = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Works like Save, but the position comes from a free ground section of the builder,
		/// lifted one unit. World time, total play time and the save version are not recorded.
		/// </summary>
		public void SaveOnSafePlace()
		{
			_builder.Save();

			_playerJson.Position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
			_playerJson.Health = _stats.First(x => x.Uid == "Health").Value;
			_playerJson.Hunger = _stats.First(x => x.Uid == "Hunger").Value;
			_playerJson.Thirst = _stats.First(x => x.Uid == "Thirst").Value;

			_playerManager.Save();
			_statisticsManager.SaveLocal();
			_questManager.Save();
			_previous = Time.realtimeSinceStartup;
		}
        
		public void RemoveAllContainers()
		{
			_playerJson.Containers = new List<StorageJson>();
		}

		public void Load()
		{
			// A new player gets a fresh game that is saved at once, so the next launch finds a
			// record.
			if (_playerManager.IsNewPlayer)
			{
				Create();
				Save();
				return;
			}

			_playerJson = _playerManager.GetPlayerJson();
			if (_playerJson.IsDie)
			{
				switch (_playerJson.RespawnType)
				{
					// With no respawn chosen, a dead player is sent to the GameOver scene and
					// nothing else is loaded.
					case RespawnType.None:
						_levelManager.LoadScene("GameOver");
						return;
					case RespawnType.NewGame:
						Create();
						Save();
						return;
					default:
						Respawn();
						break;
				}
			}
			else
			{
				Loading();
			}

			// Runs after both Respawn and Loading; Respawn has already set the time itself.
			_worldTimeManager.SetTime(_playerJson);
		}

		private void Loading()
		{
			var player = Object.FindObjectOfType<Movement>();
			player.transform.position = _playerJson.Position;
			_stats.First(x => x.Uid == "Health").SetValue(_playerJson.Health);
			_stats.First(x => x.Uid == "Hunger").SetValue(_playerJson.Hunger);
			_stats.First(x => x.Uid == "Thirst").SetValue(_playerJson.Thirst);

			_builder.Load();
			_questManager.Load();
			_tutorial.Load();
			_statisticsInc.Fire("player.gameLaunch");
		}

		/// <summary>
		/// Refills all three stats to their maximums and clears the death flags. It reloads
		/// buildings, quests and tutorial, places the player on a free ground section, and then
		/// saves. Saved items come back only for the Video respawn type.
		/// </summary>
		private void Respawn()
		{
			var stat = _stats.First(x => x.Uid == "Health");
			stat.SetValue(stat.Maximum);

			stat = _stats.First(x => x.Uid == "Hunger");
			stat.SetValue(stat.Maximum);

			stat = _stats.First(x => x.Uid == "Thirst");
			stat.SetValue(stat.Maximum);

			if (_playerJson.RespawnType == RespawnType.Video)
			{
				LoadSavedItems();
			}

			_playerJson.IsDie = false;
			_playerJson.RespawnType = RespawnType.None;

			_builder.Load();
			_questManager.Load();
			_tutorial.Load();

			var player = Object.FindObjectOfType<Movement>();
			player.transform.position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;

			_statisticsInc.Fire("player.gameLaunch");

			_worldTimeManager.SetTime(_playerJson);
			Save();
		}

		/// <summary>
		/// Creates the 5-cell belt and the 20-cell backpack. It fills them with starting items and
		/// with any SavedItems from the stored Player.Data record, then empties the SavedItems
		/// list.
		/// </summary>
		private void LoadSavedItems()
		{
			var belt = _containers.Cell(new Containers.Models.Storage.Settings
			{
				Uid = "Belt",
				Size = 5
			});

			var backpack = _containers.Cell(new Containers.Models.Storage.Settings
			{
				Uid = "Backpack",
				Size = 20
			});

			// Items go into consecutive cells from the first empty backpack cell; if no cell is
			// empty, index stays 0.
			var index = 0;
			for (var i = 0; i < backpack.Storage.Cells.Length; i++)
			{
				var container = backpack.Storage.Cells[i];
				if (container.Thing != null)
				{
					continue;
				}

				index = i;
				break;
			}

			foreach (var ingredient in _startIngredients.Backpack)
			{
				backpack.Put(index++, ingredient.Thing, ingredient.Amount);
			}

			var json = _dataService.GetObject<PlayerJson>("Player.Data");
			if (json is not null)
			{
				_playerJson.IsDoneTutorial = json.IsDoneTutorial;
				if (json.SavedItems != null)
				{
					// The level is copied only when the stored record has a SavedItems list.
					_playerJson.Level = json.Level;

					foreach (var ingredient in json.SavedItems)
					{
						backpack.Put(index++, new ThingType(ingredient.Thing.Uid), ingredient.Amount);
					}
				}
			}

			for (var i = 0; i < _startIngredients.Belt.Length; i++)
			{
				var ingredient = _startIngredients.Belt[i];
				belt.Put(i, ingredient.Thing, ingredient.Amount);
			}

			_playerJson.SavedItems = new List<Ingredient>();
			// Dublon falls back to 0 when there is no stored record.
			_playerJson.Dublon = json?.Dublon ?? 0;
		}

		public void Tick() //Автосохранение
		{
			// For example, with _previous at 100 an autosave fires once real time passes 115; Save
			// then moves _previous forward.
			if (!(Time.realtimeSinceStartup - _previous > 15d))
				return;

			// Adds the fixed interval, not the exact elapsed time, to the game-time statistic.
			_statisticsAdd.Fire("player.gameTime", 15);
			Save();
		}

		/// <summary>
		/// Clears quests, map events and local statistics, then builds a new player record with
		/// full stats and starting items. It places a 2x2 square of thatch foundations at grid
		/// cells 15 and 17 on both axes.
		/// </summary>
		public void Create()
		{
			_questManager.Clear();
			_eventsManager.Clear();
			_statisticsManager.ClearLocal();

			_playerJson = _playerManager.Create();

			var stat = _stats.First(x => x.Uid == "Health");
			_playerJson.Health = stat.Maximum;

			stat = _stats.First(x => x.Uid == "Hunger");
			_playerJson.Hunger = stat.Maximum;

			stat = _stats.First(x => x.Uid == "Thirst");
			_playerJson.Thirst = stat.Maximum;

			LoadSavedItems();
			_worldTimeManager.SetTime(_playerJson);

			var structure = _constructions.Find("ThatchFoundation");

			_builder.Load();
			_builder.Create(new Section
				{
					Uid = Guid.NewGuid().ToString(),
					Element = structure.Uid,
					X = 17,
					Y = 17,
					Z = 0,
					Position = new Vector3(1, 0, 1),
					Orientation = Air.Ground
				},
				structure
			);

			_builder.Create(new Section
				{
					Uid = Guid.NewGuid().ToString(),
					Element = structure.Uid,
					X = 17,
					Y = 15,
					Z = 0,
					Position = new Vector3(1, 0, 0),
					Orientation = Air.Ground
				},
				structure
			);

			_builder.Create(new Section
				{
					Uid = Guid.NewGuid().ToString(),
					Element = structure.Uid,
					X = 15,
					Y = 15,
					Z = 0,
					Position = new Vector3(0, 0, 0),
					Orientation = Air.Ground
				},
				structure
			);

			_builder.Create(new Section
				{
					Uid = Guid.NewGuid().ToString(),
					Element = structure.Uid,
					X = 15,
					Y = 17,
					Z = 0,
					Position = new Vector3(0, 0, 1),
					Orientation = Air.Ground
				},
				structure
			);

			// A first launch has no local count and no global entry; it grants 100 dublon and puts
			// a barrier at the centre cell 16,16 of the foundation square.
			if (_statisticsManager.Get("player.gameLaunch") == 0
			    && _statisticsManager.GetGlobalEntry("player.gameLaunch") == null)
			{
				_playerJson.Dublon = 100;
				var collider = _constructions.Find("ColliderBarrier");
				var barrier = _builder.Create(new Section
					{
						Uid = Guid.NewGuid().ToString(),
						Element = "ColliderBarrier",
						X = 16,
						Y = 16,
						Z = 0,
						Position = new Vector3(0.5f, 0, 0.5f),
						Orientation = Air.Center
					},
					collider
				);

				// The barrier is removed when the tutorial step "Look" completes; the handler then
				// unsubscribes itself.
				_stepDone = s =>
				{
					if (s != "Look")
						return;
					_builder.RemoveObject(barrier.Uid);
					_tutorialStepDone.Unlisten(_stepDone);
				};
				_tutorialStepDone.Listen(_stepDone);
			}
			else
			{
				// Only launches other than the first start the tutorial from here.
				_tutorial.Start();
			}

			// Counted after the check, so the first-launch branch runs only once.
			_statisticsInc.Fire("player.gameLaunch");
		}
	}
}
