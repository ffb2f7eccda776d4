/*
 * Drives the game like a player. Start points scene loading at Scenes.Build, loads Game and runs
 * one frame; after that, each Execute call takes one command. Presses are kept by object name in
 * _pressed until they are released. Each frame first moves every held drag, then steps the engine.
 * After every command but quit, PrintScreen compares all shown texts and images with the last
 * snapshot in _screen and logs what is new or changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Advertising;
using Acme.Advertising.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Runs the game from the Game scene and takes the host's commands; after each command it
    /// prints what changed on the screen: each text, with its picture, that is newly shown or new.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Each frame advances a thirtieth of a second, so "frames 30" plays one second.
        /// </summary>
        private const float FrameTime = 1 / 30f;

        /// <summary>
        /// These are the held pointers, keyed by the name given to press; pressing the same name
        /// again replaces its record.
        /// </summary>
        private readonly Dictionary<string, PointerEventData> _pressed = new Dictionary<string, PointerEventData>();
        /// <summary>
        /// This holds the shown value of each text or image object at the last print, and it is
        /// replaced whole each time.
        /// </summary>
        private Dictionary<GameObject, string> _screen = new Dictionary<GameObject, string>();

        public static Session Start()
        {
            SceneManager.Loader = Scenes.Build;
            SceneManager.Load("Game");
            var session = new Session();
            // Since _screen is still empty, this first print logs every non-empty text and image.
            session.Execute("frames 1");
            return session;
        }

        /// <summary>
        /// Returns false after "quit".
        /// </summary>
        public bool Execute(string line)
        {
            Debug.Log("> " + line);
            // The line is split at the first space only, so the argument keeps any further spaces,
            // as release needs for its two names.
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "frames":
                    // The argument must be a whole number, or int.Parse throws. Drags move before
                    // each engine step.
                    for (var i = 0; i < int.Parse(argument); i++)
                    {
                        Drag();
                        Engine.Frame(FrameTime);
                    }

                    break;
                case "click":
                    // onClick is called directly, without pointer events. An object without a
                    // Button is ignored, and a non-interactable one only logs.
                    var button = Find(argument)?.GetComponent<Button>();
                    if (button && button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    else if (button)
                    {
                        Debug.Log($"[Host] {argument} is locked");
                    }

                    break;
                case "press":
                    var target = Find(argument);
                    if (target)
                    {
                        // The drag goes to the target or its nearest ancestor that handles drags,
                        // while pointer-down goes only to the target's own handlers.
                        _pressed[argument] = new PointerEventData(null) { pointerPress = target, pointerDrag = Handler<IDragHandler>(target) };
                        Send<IPointerDownHandler>(target, x => x.OnPointerDown(_pressed[argument]));
                    }

                    break;
                case "release":
                    var names = argument.Split(' ');
                    // Only a name pressed earlier is released; the second name, if given, is where
                    // the finger lifts.
                    if (_pressed.Remove(names[0], out var data))
                    {
                        // Delta is cleared so that pointer-up and the drop do not see the last
                        // drag step.
                        data.delta = Vector2.zero;
                        Send<IPointerUpHandler>(data.pointerPress, x => x.OnPointerUp(data));
                        Drop(data, names.Length > 1 ? Find(names[1]) : null);
                    }

                    break;
                case "android":
                    // The SDK result reaches the object that Scenes.Build keeps under this name.
                    GameObject.Find("AndroidCallUnity").SendMessage("AndroidSdkResult", argument);
                    break;
                case "ad":
                    // Enum.Parse throws on a name that is not a member of the enum.
                    PaidAdvertise.Result = Enum.Parse<AdvertiseResult>(argument);
                    break;
                case "quit":
                    Application.Quit();
                    // Quit returns before PrintScreen, so nothing is printed for it.
                    return false;
                default:
                    Debug.Log("[Host] unknown command: " + line);
                    break;
            }

            PrintScreen();
            return true;
        }

        private static GameObject Find(string name)
        {
            // GameObject.Find returns only active objects, so the children of a hidden panel are
            // reported as not shown.
            var go = GameObject.Find(name);
            if (!go)
            {
                Debug.Log($"[Host] nothing named {name} is shown");
            }

            return go;
        }

        private static void Send<T>(GameObject target, Action<T> send)
        {
            // A missing or destroyed target sends nothing.
            foreach (var handler in target ? target.GetComponents<T>() : new T[0])
            {
                send(handler);
            }
        }

        /// <summary>
        /// The object that takes the event, as Unity's EventSystem finds it: the target or the
        /// nearest of its parents with a handler.
        /// </summary>
        private static GameObject Handler<T>(GameObject target)
        {
            var transform = target.transform;
            // The walk climbs until it finds a component of T; if there is none up to the root, it
            // returns null.
            while (transform != null && transform.GetComponent<T>() == null)
            {
                transform = transform.parent;
            }

            return transform?.gameObject;
        }

        /// <summary>
        /// A held finger moves right across what it drags; the first move begins the drag.
        /// </summary>
        private void Drag()
        {
            // Only pointers with a drag handler move, so a press held over nothing draggable does
            // nothing each frame.
            foreach (var data in _pressed.Values.Where(x => x.pointerDrag))
            {
                if (!data.dragging)
                {
                    data.dragging = true;
                    Send<IBeginDragHandler>(data.pointerDrag, x => x.OnBeginDrag(data));
                }

                // Each frame moves 10 pixels right: after "frames 3" the position is 30 to the
                // right of where it started.
                data.delta = new Vector2(10, 0);
                data.position += data.delta;
                Send<IDragHandler>(data.pointerDrag, x => x.OnDrag(data));
            }
        }

        /// <summary>
        /// The finger of a drag is lifted over the object given, if any: it gets the drop, then
        /// the drag ends.
        /// </summary>
        private static void Drop(PointerEventData data, GameObject over)
        {
            // A press released before any frame never began a drag, so it gets neither a drop nor
            // an end-drag.
            if (!data.dragging || !data.pointerDrag)
            {
                return;
            }

            if (over)
            {
                data.pointerEnter = over;
                // The drop goes to the nearest drop handler at or above the object. If there is
                // none, nothing gets it, but the drag still ends.
                Send<IDropHandler>(Handler<IDropHandler>(over), x => x.OnDrop(data));
            }

            Send<IEndDragHandler>(data.pointerDrag, x => x.OnEndDrag(data));
        }

        private void PrintScreen()
        {
            // Only active texts and images are found, and Distinct keeps an object that has both
            // to one entry.
            var shown = UnityEngine.Object.FindObjectsOfType<Text>().Select(x => x.gameObject)
                .Concat(UnityEngine.Object.FindObjectsOfType<Image>().Select(x => x.gameObject)).Distinct()
                .ToDictionary(x => x, Value);
            // Empty values are stored but never printed. A value is printed when its object was
            // missing from the last snapshot or its value changed, so a panel shown again prints
            // its texts again.
            foreach (var pair in shown.Where(x => x.Value.Length > 0 && (!_screen.TryGetValue(x.Key, out var last) || last != x.Value)))
            {
                Debug.Log($"[Screen] {pair.Key.name}: {pair.Value}");
            }

            _screen = shown;
        }

        private static string Value(GameObject go)
        {
            var sprite = go.GetComponent<Image>()?.sprite;
            // The text comes first, then the sprite in angle brackets, trimmed: text 3 with sprite
            // plank gives "3 <plank>", and an image alone gives "<plank>".
            return (go.GetComponent<Text>()?.text + (sprite ? $" <{sprite.name}>" : string.Empty)).Trim();
        }
    }
}
