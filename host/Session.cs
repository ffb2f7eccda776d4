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
        private const float FrameTime = 1 / 30f;

        private readonly Dictionary<string, PointerEventData> _pressed = new Dictionary<string, PointerEventData>();
        private Dictionary<GameObject, string> _screen = new Dictionary<GameObject, string>();

        public static Session Start()
        {
            SceneManager.Loader = Scenes.Build;
            SceneManager.Load("Game");
            var session = new Session();
            session.Execute("frames 1");
            return session;
        }

        /// <summary>
        /// Returns false after "quit".
        /// </summary>
        public bool Execute(string line)
        {
            Debug.Log("> " + line);
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "frames":
                    for (var i = 0; i < int.Parse(argument); i++)
                    {
                        Drag();
                        Engine.Frame(FrameTime);
                    }

                    break;
                case "click":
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
                        _pressed[argument] = new PointerEventData(null) { pointerPress = target };
                        Send<IPointerDownHandler>(target, x => x.OnPointerDown(_pressed[argument]));
                    }

                    break;
                case "release":
                    if (_pressed.Remove(argument, out var data))
                    {
                        data.delta = Vector2.zero;
                        Send<IPointerUpHandler>(data.pointerPress, x => x.OnPointerUp(data));
                    }

                    break;
                case "android":
                    GameObject.Find("AndroidCallUnity").SendMessage("AndroidSdkResult", argument);
                    break;
                case "ad":
                    PaidAdvertise.Result = Enum.Parse<AdvertiseResult>(argument);
                    break;
                case "quit":
                    Application.Quit();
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
            var go = GameObject.Find(name);
            if (!go)
            {
                Debug.Log($"[Host] nothing named {name} is shown");
            }

            return go;
        }

        private static void Send<T>(GameObject target, Action<T> send)
        {
            foreach (var handler in target.GetComponents<T>())
            {
                send(handler);
            }
        }

        /// <summary>
        /// A held finger moves right across what it drags.
        /// </summary>
        private void Drag()
        {
            foreach (var data in _pressed.Values.Where(x => x.pointerPress && x.pointerPress.GetComponent<IDragHandler>() != null))
            {
                data.delta = new Vector2(10, 0);
                data.position += data.delta;
                Send<IDragHandler>(data.pointerPress, x => x.OnDrag(data));
            }
        }

        private void PrintScreen()
        {
            var shown = UnityEngine.Object.FindObjectsOfType<Text>().Select(x => x.gameObject)
                .Concat(UnityEngine.Object.FindObjectsOfType<Image>().Select(x => x.gameObject)).Distinct()
                .ToDictionary(x => x, Value);
            foreach (var pair in shown.Where(x => x.Value.Length > 0 && (!_screen.TryGetValue(x.Key, out var last) || last != x.Value)))
            {
                Debug.Log($"[Screen] {pair.Key.name}: {pair.Value}");
            }

            _screen = shown;
        }

        private static string Value(GameObject go)
        {
            var sprite = go.GetComponent<Image>()?.sprite;
            return (go.GetComponent<Text>()?.text + (sprite ? $" <{sprite.name}>" : string.Empty)).Trim();
        }
    }
}
