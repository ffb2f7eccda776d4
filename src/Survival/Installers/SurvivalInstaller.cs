/*
 * Binds everything the Game scene needs into the Zenject container: shared services, JSON data
 * from Resources, signals, managers, scene views and activities. InstallCommon holds the part that
 * the GameOver scene reuses, and Data parses a Resources text asset with JsonUtility. After
 * binding, Zenject calls Initialize, which opens the HUD window. The static OnQuit event is raised
 * on Application.quitting, but only while the active scene is named Game.
 */
using System;
using Acme.Advertising;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Construct;
using Construct.Model;
using Containers.Controllers;
using Containers.Models;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Observer;
using Other;
using Other.ScriptableObject;
using Quests;
using Setting.Models;
using Setting.ScriptableObject;
using Spreadsheets.Stepables;
using Statistics;
using Statistics.Signals;
using Survival.Activities;
using Survival.Controllers;
using Survival.Drawers;
using Survival.MapEvents;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Installers
{
    /// <summary>
    /// The Game scene's start: binds the scene's classes, its views and its data, and shows the
    /// HUD once the save is loaded.
    /// </summary>
    public class SurvivalInstaller : MonoInstaller, IInitializable
    {
        [SerializeField] private GraphicsSetting _graphics;
        [SerializeField] private AudioMixer _mixer;

        /// <summary>
        /// Raised when the application quits during the Game scene.
        /// </summary>
        public static event Action OnQuit;

        /// <summary>
        /// Resources.Load returns null for a missing asset, so a wrong name throws on .text. The
        /// JSON's keys must match T's serialized fields.
        /// </summary>
        public static T Data<T>(string name)
        {
            return JsonUtility.FromJson<T>(Resources.Load<TextAsset>(name).text);
        }

        /// <summary>
        /// The services and the data that both scenes use.
        /// </summary>
        public static void InstallCommon(DiContainer container)
        {
            // Each scene's container gets its own single instances from these bindings.
            container.Bind<IDataService>().To<LocalDataService>().AsSingle();
            container.Bind<Items>().FromInstance(Data<Items>("Items"));
            container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
            container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
            container.Bind<AnalyticsManager>().AsSingle();
            container.Bind<PaidAdvertise>().AsSingle();
            container.Bind<RegularAdvertise>().AsSingle();
            container.Bind<BannerController>().AsSingle();
            container.DeclareSignal<OnBack>();
            // NonLazy creates WindowsController as soon as the container is built, not on first
            // use.
            container.Bind<WindowsController>().AsSingle().NonLazy();
            container.DeclareSignal<UnLoadLevel>();
            container.Bind<LevelManager>().AsSingle();
            container.DeclareSignal<StatisticsAdd>();
            container.DeclareSignal<StatisticsInc>();
            container.DeclareSignal<StatisticEvent>();
            // Like WindowsController, this is built at once.
            container.Bind<StatisticsManager>().AsSingle().NonLazy();
            container.Bind<ContainersFactory>().AsSingle();
            container.Bind<PlayerManager>().AsSingle();
        }

        public override void InstallBindings()
        {
            // Listeners of an earlier Game scene are gone with it.
            OnQuit = null;
            // Removing before adding leaves a single Quit handler when the scene loads again;
            // adding the same static method twice would make it run twice.
            Application.quitting -= Quit;
            Application.quitting += Quit;

            InstallCommon(Container);
            Container.Bind<Constructions>().FromInstance(Data<Constructions>("Constructions"));
            Container.Bind<Recipes>().FromInstance(Data<Recipes>("Recipes"));
            Container.Bind<StationManager.Stations>().FromInstance(Data<StationManager.Stations>("Stations"));
            Container.Bind<StartIngridients>().FromInstance(Data<StartIngridients>("StartIngridients"));
            // One PlayerStatus object backs the PlayerStatus binding and all three Status
            // bindings, so they share the same values. With three Status bindings, Zenject can
            // inject them together as a list, while a single Status injection would be ambiguous.
            var status = Data<PlayerStatus>("Statuses");
            Container.Bind<PlayerStatus>().FromInstance(status);
            Container.Bind<Status>().FromInstance(status.Health);
            Container.Bind<Status>().FromInstance(status.Hunger);
            Container.Bind<Status>().FromInstance(status.Thirst);
            // WorldTime is a ScriptableObject, which JsonUtility.FromJson cannot create. It is
            // therefore made with CreateInstance and then filled with FromJsonOverwrite.
            var worldTime = ScriptableObject.CreateInstance<WorldTime>();
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("WorldTime").text, worldTime);
            Container.Bind<WorldTime>().FromInstance(worldTime);
            Container.Bind<GraphicsSetting>().FromInstance(_graphics);
            Container.Bind<AudioMixer>().FromInstance(_mixer);
            Container.Bind<JoysPlayer>().AsSingle();
            // GameSettings is built when the container is, not when first requested.
            Container.Bind<GameSettings>().AsSingle().NonLazy();

            Container.DeclareSignal<Pause>();
            Container.DeclareSignal<Swimming>();
            Container.DeclareSignal<HideBeltBar>();
            Container.DeclareSignal<ScreenStateChange>();
            Container.DeclareSignal<AddSpecialItem>();
            Container.DeclareSignal<RemoveSpecialItem>();
            Container.DeclareSignal<ScreenMessage>();
            Container.DeclareSignal<BackpackClose>();
            Container.DeclareSignal<Consume>();
            Container.DeclareSignal<AddItemMessage>();
            Container.DeclareSignal<TutorialStepDone>();
            Container.Bind<StatusSignals>().AsSingle();

            Container.Bind<ObserverManager>().AsSingle();
            // BindInterfacesAndSelfTo exposes both the class and each interface it implements.
            Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle();
            // Stepper can be reached only through its interfaces.
            Container.BindInterfacesTo<Stepper>().AsSingle();
            Container.Bind<QuestManager>().AsSingle();
            Container.Bind<MapEventsManager>().AsSingle();
            // The belt is a 5-cell storage with uid Belt, made by ContainersFactory. AsSingle
            // hands this one belt to every class that injects CellContainer, such as
            // StationActivity and ArmsDrawer.
            Container.Bind<CellContainer>().FromMethod(c => c.Resolve<ContainersFactory>().Cell(new Storage.Settings { Uid = "Belt", Size = 5 })).AsSingle();
            Container.Bind<StackContainer>().AsSingle();
            Container.Bind<Consumator>().AsSingle();
            Container.Bind<SelectionManager>().AsSingle();
            Container.Bind<StationManager>().AsSingle();
            Container.Bind<Coordinates>().AsSingle();
            Container.Bind<Builder>().AsSingle();
            Container.Bind<Building>().AsSingle();
            Container.Bind<BuilderPreviewManager>().AsSingle();
            Container.Bind<ArmsDrawer>().AsSingle();
            Container.BindInterfacesAndSelfTo<SaveGameManager>().AsSingle();
            // Binding its interfaces registers StatusManager as an ITickable, so Zenject ticks it
            // every frame.
            Container.BindInterfacesAndSelfTo<StatusManager>().AsSingle();

            // Each listed view is taken from a component already in the scene, so every one of
            // them must exist there when the container resolves it.
            foreach (var view in new[]
                     {
                         typeof(HudPanelView), typeof(UIConsoleView), typeof(UIHudBeltPanel), typeof(UIHudStatusBar),
                         typeof(UIHudControlsPanel), typeof(UIBackpackView), typeof(UICraftingView), typeof(UIPauseView),
                         typeof(UIInventoryPanel), typeof(UIInventoryInfoPanel), typeof(UIChestPanel), typeof(UIFabricPanel),
                         typeof(UIRecipesPanel), typeof(UICraftInfoPanel), typeof(UIDragItem), typeof(BuilderPreview),
                         typeof(HookDrawer), typeof(FishingDrawer)
                     })
            {
                Container.Bind(view).FromComponentInHierarchy().AsSingle();
            }

            // Only the interfaces are bound here, so nothing can inject these classes by their own
            // type.
            Container.BindInterfacesTo<ConsoleManager>().AsSingle();
            Container.BindInterfacesTo<HealthManager>().AsSingle();
            Container.BindInterfacesTo<HudBeltManager>().AsSingle();
            Container.BindInterfacesTo<HudControlsManager>().AsSingle();
            Container.Bind<HudControlsManager.Transitions>().AsSingle();
            Container.BindInterfacesTo<InventoryManager>().AsSingle();
            Container.BindInterfacesTo<InventoryInfoManager>().AsSingle();
            Container.BindInterfacesTo<ChestManager>().AsSingle();
            Container.BindInterfacesTo<FabricManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RecipesManager>().AsSingle();
            Container.BindInterfacesTo<CraftInfoManager>().AsSingle();

            // All six activities share the IActivity contract, so they can only be injected
            // together as a list.
            Container.Bind<IActivity>().To<BuildActivity>().AsSingle();
            Container.Bind<IActivity>().To<StationActivity>().AsSingle();
            Container.Bind<IActivity>().To<HookActivity>().AsSingle();
            Container.Bind<IActivity>().To<FishingActivity>().AsSingle();
            Container.Bind<IActivity>().To<EatActivity>().AsSingle();
            Container.Bind<IActivity>().To<HandActivity>().AsSingle();

            // The HUD loads the save first, then the tutorial begins, then the HUD is shown.
            Container.BindInterfacesAndSelfTo<HudPanelManager>().AsSingle();
            // TutorialManager is bound with its interfaces, so Zenject calls its Initialize and
            // Tick.
            Container.BindInterfacesAndSelfTo<TutorialManager>().AsSingle();
            Container.Bind<BackpackManager>().AsSingle();
            Container.Bind<BackpackManager.Transitions>().AsSingle();
            Container.Bind<CraftingManager>().AsSingle();
            Container.Bind<PauseManager>().AsSingle();
            // Binding the installer by its interfaces registers it as IInitializable, so Zenject
            // calls Initialize once the container is built.
            Container.BindInterfacesTo<SurvivalInstaller>().FromInstance(this);
        }

        public void Initialize()
        {
            Container.Resolve<WindowsController>().Window<HudPanelManager>().Fire();
        }

        private static void Quit()
        {
            // The handler stays attached after the scene changes, so the scene name check keeps
            // OnQuit from firing when quitting from another scene such as GameOver.
            if (SceneManager.GetActiveScene().name == "Game")
            {
                OnQuit?.Invoke();
            }
        }
    }
}
