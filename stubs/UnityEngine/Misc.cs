// Stand-in for the rest of UnityEngine: attributes, Android bridge, Handheld, Audio, Events, EventSystems, UI, SceneManagement.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// Attributes, Android calls, vibration, the audio mixer, events, UI and scene loading are kept
	/// as plain in-memory state here. The Android and vibration calls only write a Debug.Log line.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent; }
	public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		/// <summary>
		/// Logs "[Android]", the method name and the arguments instead of calling into Java as
		/// Unity does on Android. The class name passed to the constructor is ignored.
		/// </summary>
		public void Call(string methodName, params object[] args) => Debug.Log(string.Join(" ", new object[] { "[Android]", methodName }.Concat(args ?? new object[0])));
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public static class Handheld { public static void Vibrate() => Debug.Log("[Handheld] Vibrate"); }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> _values = new();
		/// <summary>
		/// Accepts any name and always returns true. Unity returns false for a parameter the mixer
		/// does not expose.
		/// </summary>
		public bool SetFloat(string name, float value) { _values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public class UnityEventBase<TAction> where TAction : Delegate
	{
		protected readonly List<TAction> _l = new();
		public void AddListener(TAction call) => _l.Add(call);
		public void RemoveAllListeners() => _l.Clear();
	}
	public class UnityEvent : UnityEventBase<UnityAction> { public void Invoke() { foreach (var a in _l.ToArray()) a(); } }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }
	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
		public bool dragging { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new();
		public bool interactable { get; set; } = true;
	}
	public class Text : MonoBehaviour { public string text { get; set; } = ""; }
	public class Image : MonoBehaviour { public Sprite sprite { get; set; } public float fillAmount { get; set; } = 1; }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name { get; internal set; } }
	public static class SceneManager
	{
		static string _pending, _active = "";
		/// <summary>Stand-in only: set by the host; builds the named scene's objects.</summary>
		public static Action<string> Loader;
		public static void LoadScene(string sceneName) => _pending = sceneName;
		public static Scene GetActiveScene() => new Scene { name = _active };
		/// <summary>Stand-in only: loads now (the host's first scene): clears the old scene, then calls Loader.</summary>
		public static void Load(string name) { _pending = null; Engine.Clear(); _active = name; Loader?.Invoke(name); }
		internal static void RunPending() { if (_pending != null) Load(_pending); }
	}
}

