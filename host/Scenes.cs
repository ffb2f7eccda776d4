/*
 * Builds each scene's objects in code, then gives a newly made installer to a new scene context
 * and runs it. Build picks the scene. BuildGame and BuildGameOver make objects with Go and Add,
 * group a view's UI under it with View, Panel and Compose, and fill private serialized fields
 * through Set by reflection. Add reuses an active object of the same name, so two calls naming one
 * object put both components on it. Every object is built and wired before context.Run is called.
 */
using System;
using System.Linq;
using System.Reflection;
using Other;
using Setting.ScriptableObject;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Controllers;
using Survival.Drawers;
using Survival.GameOver;
using Survival.Installers;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    /// <summary>
    /// Plays Unity's part: builds what each scene holds, as its scene file would, and runs the
    /// scene's context with its installer.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Floating items get this layer, and the hook drawer's masks are built from it, so both
        /// follow any change to it.
        /// </summary>
        private const int ItemLayer = 8;

        public static void Build(string scene)
        {
            // Session's android command finds this object by this name. It is made only when no
            // active object of that name is found, so a second Build does not add another while
            // one is shown.
            if (!GameObject.Find("AndroidCallUnity"))
            {
                new GameObject("AndroidCallUnity").AddComponent<YAdsController>();
            }

            // The context is made before any content. Its installer is added in the switch, and
            // Run comes only after every object has been built and wired.
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            switch (scene)
            {
                case "Game":
                    context.Installers.Add(BuildGame());
                    break;
                case "GameOver":
                    context.Installers.Add(BuildGameOver());
                    break;
                // An unknown scene gets no installer and its context is never run, but the empty
                // context object remains.
                default:
                    Debug.Log($"[Host] The scene {scene} has no content in this project");
                    return;
            }

            context.Run();
        }

        private static MonoInstaller BuildGame()
        {
            var sun = Go("Sun").AddComponent<Sun>();
            sun.transform.eulerAngles = new Vector3(50, 0, 0);
            // One curve and one gradient are shared by several fields. The curve rises from 0.2 at
            // 0 to 1 at 0.25, falls to 0.1 at 0.6 and ends at 0.2. The gradient runs from white to
            // black with no alpha keys.
            var curve = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(0.25f, 1), new Keyframe(0.6f, 0.1f), new Keyframe(1, 0.2f));
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.black, 1) }, new GradientAlphaKey[0]);
            Set(sun, "_light2", Go("Moon").AddComponent<Light>(), "_sunLight", curve, "_atmosphereThickness", curve,
                "_gradientSun", gradient, "_gradientFog", gradient, "_gradientAmbient", gradient, "_sunriseHour", 6);

            // The water is a 200 by 200 box, one unit thick, centred 0.55 down, so its top face
            // lies at -0.55 + 0.5 = -0.05.
            var water = Go("Water").AddComponent<BoxCollider>();
            water.center = new Vector3(0, -0.55f, 0);
            water.size = new Vector3(200, 1, 200);
            water.gameObject.tag = "Water";
            water.gameObject.layer = LayerMask.NameToLayer("Water");
            // Two floating items lie ahead of the player on the item layer; only the Dublon is
            // marked special.
            Floating("Plank", new Vector3(0, 0, 2.2f), false);
            Floating("Dublon", new Vector3(0.4f, 0, 2.6f), true);
            Station("Chest", new Vector3(1.2f, 0.6f, 0));
            Station("Grill", new Vector3(-1.2f, 0.6f, 0));

            // The player stands at height 1 and the camera sits 0.6 above it as a child, so the
            // view is at world height 1.6 and turns with the player.
            var player = Go("Player").AddComponent<Movement>();
            player.transform.position = new Vector3(0, 1, 0);
            var camera = Go("Camera", player.transform).AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 0.6f, 0);
            Set(player, "_camera", camera.transform);
            // The tools hang from a hand under the camera, each with an empty mesh named after the
            // tool.
            var hand = Go("Hand", camera.transform).AddComponent<HandTag>();
            hand.transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
            foreach (var tool in new[] { "Hook", "FishingRod", "Hammer" })
            {
                Go(tool, hand.transform).AddComponent<MeshFilter>().mesh = new Mesh { name = tool };
            }

            // The rod tip is a child of the camera, not of the hand, one unit ahead of it.
            Go("RodTip", camera.transform).AddComponent<FishingRodTag>().transform.localPosition = new Vector3(0.3f, 0, 1);
            var hook = Go("HookDrawer").AddComponent<HookDrawer>();
            // A shift binds tighter than an or, so the hit mask is (1 << 8) | (1 << 4) = 256 | 16
            // = 272: the item layer plus layer 4. The plain mask is the item layer alone.
            Set(hook, "_line", hook.gameObject.AddComponent<LineRenderer>(), "_mesh", hook.gameObject.AddComponent<MeshFilter>(),
                "_speed", 10f, "_gravity", 9.8f, "_mask", (LayerMask) (1 << ItemLayer), "_maskHit", (LayerMask) (1 << ItemLayer | 1 << 4));
            var fishing = Go("FishingDrawer").AddComponent<FishingDrawer>();
            Set(fishing, "_line", fishing.gameObject.AddComponent<LineRenderer>(), "_speed", 10f, "_gravity", 9.8f);
            // The build preview and its right and wrong markers start hidden.
            var preview = Go("BuilderPreview").AddComponent<BuilderPreview>();
            Set(preview, "_right", Go("Right", preview.transform), "_wrong", Go("Wrong", preview.transform));
            preview.gameObject.SetActive(false);

            // Panel hides each view once it is wired, while View leaves it shown. Of the HUD
            // views, only the console, belt, status bar and controls are visible and findable by
            // name at the start.
            Panel<HudPanelView>("Hud");
            // The second Add finds the Console object that the first one made, so the icon and the
            // text are both asked of that one object.
            View<UIConsoleView>("ConsolePanel", "_icon", Add<Image>("Console"), "_text", Add<Text>("Console"));
            View<UIHudBeltPanel>("BeltPanel", "_cells", Cells("Belt", 5));
            View<UIHudStatusBar>("StatusBar", "_health", Add<Text>("Health"), "_hunger", Add<Text>("Hunger"), "_thirst", Add<Text>("Thirst"),
                "_hungerRestore", Add<UISimpleButton>("HungerRestore", typeof(Button)), "_thirstRestore", Add<UISimpleButton>("ThirstRestore", typeof(Button)));
            // The menu buttons are children of the menu. Compose moves only the menu under the
            // controls view, and the buttons follow it.
            var menu = Go("Menu");
            // The dublon button and its timer text are made before the view so they can be passed
            // in, and then hidden. Hiding them does not stop Compose from parenting them.
            var dublon = Add<Button>("Dublon");
            var dublonTime = Add<Text>("DublonTime", dublon.transform);
            dublon.gameObject.SetActive(false);
            // The action button gets UIPress before its Button, and the dublon description starts
            // inactive.
            View<UIHudControlsPanel>("Controls", "_buttons", menu, "_pause", Add<Button>("Pause", menu), "_map", Add<Button>("Map", menu),
                "_backpack", Add<Button>("Backpack", menu), "_crafting", Add<Button>("Crafting", menu), "_action", Add<Button>("Action", typeof(UIPress)),
                "_actionIcon", Add<Image>("ActionIcon"), "_power", Add<Image>("Power"), "_dublon", dublon, "_dublonTime", dublonTime,
                "_dublonDescription", Go("DublonDescription", null, false), "_itemIcon", Add<Image>("ItemGet"), "_itemText", Add<Text>("ItemGet"),
                "_move", Add<Touchpad>("Joystick"), "_look", Add<Touchpad>("LookTouchpad"));
            // The joystick is fetched by name after the view is wired, which works only because
            // View leaves it active. Only it is marked as the move pad; the look pad keeps its
            // default.
            Set(GameObject.Find("Joystick").GetComponent<Touchpad>(), "_move", true);

            // Compose parents each window's body transforms and close button under the window
            // before the window is hidden.
            Panel<UIBackpackView>("BackpackWindow", "_main", Go("BackpackMain").transform, "_secondary", Go("BackpackSecondary").transform,
                "_close", Add<Button>("CloseBackpack"));
            Panel<UICraftingView>("CraftingWindow", "_recipes", Go("CraftingRecipes").transform, "_info", Go("CraftingInfo").transform,
                "_close", Add<Button>("CloseCrafting"));
            Panel<UIPauseView>("PauseWindow", "_close", Add<Button>("ClosePause"), "_volumeDown", Add<Button>("VolumeDown"),
                "_volumeUp", Add<Button>("VolumeUp"), "_sensitivityDown", Add<Button>("SensitivityDown"), "_sensitivityUp", Add<Button>("SensitivityUp"),
                "_language", Add<Button>("Language"), "_vibration", Add<Button>("Vibration"), "_graphics", Add<Button>("Graphics"), "_values", Add<Text>("Settings"));
            // Cells makes buttons named InventoryBelt0 to InventoryBelt4 and Backpack0 to
            // Backpack19, each under its own UICells object.
            Panel<UIInventoryPanel>("InventoryPanel", "_belt", Cells("InventoryBelt", 5), "_backpack", Cells("Backpack", 20));
            Panel<UIInventoryInfoPanel>("InventoryInfoPanel", "_icon", Add<Image>("InfoIcon"), "_title", Add<Text>("InfoTitle"), "_text", Add<Text>("InfoText"));
            // Ten chest cells pair with ten lock buttons, ChestLock0 to ChestLock9. Compose
            // flattens the lock array and parents each lock under the panel.
            Panel<UIChestPanel>("ChestPanel", "_title", Add<Text>("ChestTitle"), "_cells", Cells("Chest", 10),
                "_locks", Enumerable.Range(0, 10).Select(i => Add<Button>("ChestLock" + i)).ToArray(), "_highlight", Go("ChestHighlight"));
            Panel<UIFabricPanel>("FabricPanel", "_title", Add<Text>("FabricTitle"), "_recipe", Add<Text>("FabricRecipe"),
                "_collect", Add<Button>("Collect"), "_video", Add<Button>("Double"), "_output", Cells("FabricOutput", 3));
            // Each recipe object gets a Text before its Button, so the names array reads the same
            // six objects, Recipe0 to Recipe5.
            var recipes = Enumerable.Range(0, 6).Select(i => Add<Button>("Recipe" + i, typeof(Text))).ToArray();
            Panel<UIRecipesPanel>("RecipesPanel", "_recipes", recipes, "_names", recipes.Select(x => x.GetComponent<Text>()).ToArray(), "_craft", Add<Button>("Craft"));
            Panel<UICraftInfoPanel>("CraftInfoPanel", "_icon", Add<Image>("CraftIcon"), "_title", Add<Text>("CraftTitle"), "_text", Add<Text>("CraftText"));
            // The drag item stays outside every panel, hidden, and its icon is its own Image.
            var dragItem = Add<UIDragItem>("DragItem", typeof(Image));
            dragItem.gameObject.SetActive(false);
            Set(dragItem, "_icon", dragItem.GetComponent<Image>());

            // The graphics settings are a ScriptableObject made in memory, with blank materials
            // and shaders looked up by name.
            var graphics = ScriptableObject.CreateInstance<GraphicsSetting>();
            Set(graphics, "_mainMaterial", new Material(), "_armsMaterial", new Material(), "_halloweenMaterial", new Material(),
                "_default", Shader.Find("Standard"), "_cell", Shader.Find("CellShading"));
            // This installer is the one Build adds to the scene context.
            var installer = Go("Installer").AddComponent<SurvivalInstaller>();
            Set(installer, "_graphics", graphics, "_mixer", new AudioMixer());
            return installer;
        }

        private static MonoInstaller BuildGameOver()
        {
            // The three statistic texts go into one array field, and Compose parents each of them
            // under the window.
            Panel<StatisticsWindowView>("StatisticsWindow", "_heading", Add<Text>("Heading"), "_next", Add<Button>("Next"),
                "_values", new[] { Add<Text>("PlayTime"), Add<Text>("SharkKills"), Add<Text>("Collected") });
            // The dublon count text, the restart button and the no-internet and tutorial markers
            // are all built hidden.
            var dublons = Add<Text>("Dublons");
            dublons.gameObject.SetActive(false);
            Panel<RespawnWindowView>("RespawnWindow", "_dublon", dublons, "_price", Add<Text>("Price"), "_video", Add<Button>("Video"),
                "_pay", Add<Button>("Pay"), "_newGame", Add<Button>("NewGame"), "_tutorial", Go("RespawnTutorial", null, false));
            var restart = Add<Button>("Restart");
            restart.gameObject.SetActive(false);
            Panel<BoxesWindowView>("BoxesWindow", "_content", Go("Boxes").transform, "_restart", restart, "_noInternet", Go("NoInternet", null, false));
            // The box is a template. One object carries the Button, Image and Text, with its video
            // mark shown and its lock and loading markers hidden. The whole box is hidden before
            // it goes to the installer.
            var box = Add<BoxView>("BoxPrefab", typeof(Button), typeof(Image), typeof(Text));
            Set(box, "_button", box.GetComponent<Button>(), "_icon", box.GetComponent<Image>(), "_amount", box.GetComponent<Text>(),
                "_video", Go("VideoMark", box.transform), "_lock", Go("Lock", box.transform, false), "_loading", Go("Loading", box.transform, false));
            box.gameObject.SetActive(false);
            var installer = Go("Installer").AddComponent<GameOverInstaller>();
            Set(installer, "_box", box);
            return installer;
        }

        private static void Floating(string uid, Vector3 position, bool special)
        {
            // The prefix keeps the later Add<Button>("Dublon") from finding this item by name and
            // adding a button to it.
            var item = Go("Floating" + uid);
            item.transform.position = position;
            // The tag and layer put the item inside the hook drawer's masks, which are built from
            // ItemLayer.
            item.tag = "Item";
            item.layer = ItemLayer;
            item.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            Set(item.AddComponent<FloatingItemComponent>(), "_drift", new Vector3(0, 0, -0.05f));
            // The icon name is the uid in lower case: Plank gives plank.
            Set(item.AddComponent<PickableComponent>(), "_uid", uid, "_icon", uid.ToLowerInvariant(), "_special", special);
        }

        private static void Station(string uid, Vector3 position)
        {
            var station = Go(uid);
            station.transform.position = position;
            // The box is 1.2 high and the station stands at y 0.6, so the box spans from 0 to 1.2.
            station.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1.2f, 0.5f);
            Set(station.AddComponent<StationComponent>(), "_uid", uid);
        }

        /// <summary>
        /// A storage's cells, each a button with its icon and its text, named prefix0, prefix1...
        /// </summary>
        private static UICells Cells(string prefix, int count)
        {
            // The UICells object has no parent, so Compose moves it under the view, while its
            // buttons stay its own children.
            var cells = Go(prefix).AddComponent<UICells>();
            var buttons = Enumerable.Range(0, count).Select(i => Add<Button>(prefix + i, cells.transform, typeof(Image), typeof(Text))).ToArray();
            Set(cells, "_buttons", buttons, "_icons", buttons.Select(x => x.GetComponent<Image>()).ToArray(),
                "_counts", buttons.Select(x => x.GetComponent<Text>()).ToArray());
            return cells;
        }

        private static void View<T>(string name, params object[] fields) where T : Component
        {
            // Unlike Panel, this leaves the view active, so its children can be found by name at
            // once.
            Compose<T>(name, fields);
        }

        /// <summary>
        /// A view whose UI objects are its children; it waits hidden until it is shown.
        /// </summary>
        private static void Panel<T>(string name, params object[] fields) where T : Component
        {
            Compose<T>(name, fields).gameObject.SetActive(false);
        }

        private static T Compose<T>(string name, object[] fields) where T : Component
        {
            var view = Go(name).AddComponent<T>();
            // Values sit at the odd indexes of the name-value pairs. Each value, or each element
            // of an array value, that is a Component or GameObject without a parent is moved under
            // the view, keeping its local values. Strings, numbers and objects that already have a
            // parent are left where they are.
            for (var i = 1; i < fields.Length; i += 2)
            {
                foreach (var ui in fields[i] is Array array ? array.Cast<object>() : new[] { fields[i] })
                {
                    // A component gives its own transform, and any other value gives null and is
                    // skipped.
                    var transform = (ui as Component)?.transform ?? (ui as GameObject)?.transform;
                    if (transform != null && transform.parent == null)
                    {
                        transform.SetParent(view.transform, false);
                    }
                }
            }

            // Fields are set only after parenting, from the same pairs.
            Set(view, fields);
            return view;
        }

        private static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // With false, the local values are kept; a null parent leaves the object at the root.
            // An inactive object cannot be found by name later.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        private static T Add<T>(string name, params Type[] others) where T : Component
        {
            return Add<T>(name, (Transform) null, others);
        }

        private static T Add<T>(string name, GameObject parent) where T : Component
        {
            return Add<T>(name, parent.transform);
        }

        private static T Add<T>(string name, Transform parent, params Type[] others) where T : Component
        {
            // GameObject.Find sees only active objects, so a name reused after its object was
            // hidden makes a new object. The parent is used only when a new object is made.
            var go = GameObject.Find(name) ?? Go(name, parent);
            foreach (var other in others)
            {
                // The extra components are added even to a found object, and before T, so a Button
                // comes after the Image and Text it is given.
                go.AddComponent(other);
            }

            // T is added only when the object does not have it yet.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Sets serialized fields, as the scene file does: pairs of a field name and its value.
        /// </summary>
        private static void Set(object target, params object[] fields)
        {
            // The fields must come in name-value pairs, with each name at an even index and its
            // value right after it.
            for (var i = 0; i < fields.Length; i += 2)
            {
                var type = target.GetType();
                FieldInfo field = null;
                // The search climbs the base types because a base class's private fields are not
                // returned for a derived type. Each name must be declared somewhere in the chain,
                // or the walk reaches a null type and throws.
                for (; field == null; type = type.BaseType)
                {
                    field = type.GetField((string) fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }

                var value = fields[i + 1];
                // An array of another type is copied into a new array of the field's element type,
                // so the field holds exactly its declared array type. Any other value is assigned
                // as it is given.
                field.SetValue(target, field.FieldType.IsArray && value is Array array && array.GetType() != field.FieldType
                    ? ConvertArray(array, field.FieldType.GetElementType())
                    : value);
            }
        }

        private static Array ConvertArray(Array array, Type element)
        {
            // Array.Copy casts each element and throws if one does not fit the element type.
            var result = Array.CreateInstance(element, array.Length);
            Array.Copy(array, result, array.Length);
            return result;
        }
    }
}
