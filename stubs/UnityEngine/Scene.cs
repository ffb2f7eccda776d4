// Stand-in for UnityEngine's scene: Object, GameObject, Component, MonoBehaviour, Transform and the plain holders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Scene objects live in a shared list that the finders, Destroy and Instantiate walk. Changes take
/// effect at once, and these methods make no Awake, OnEnable or OnDisable calls as Unity would.
/// </summary>
public class Object
{
	internal bool dead;
	string _name;
	public virtual string name { get => _name; set => _name = value; }
	/// <summary>
	/// Only this bool conversion treats a destroyed object as missing. No == operator is
	/// overloaded, so obj == null stays false after Destroy, where Unity reports true.
	/// </summary>
	public static implicit operator bool(Object o) => o is { dead: false };
	public override string ToString() => $"{name} ({GetType().FullName})";
	static IEnumerable<Object> Live(bool all) => Engine.objects.ToArray().Where(g => all || g.activeInHierarchy).SelectMany(g => g.comps.Prepend<Object>(g));
	public static T FindObjectOfType<T>() where T : Object => Live(false).OfType<T>().FirstOrDefault();
	public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Live(includeInactive).OfType<T>().ToArray();

	/// <summary>
	/// Destroys at once and marks the object and its components dead, where Unity defers
	/// destruction to the end of the frame.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (!obj || obj is Transform) return;
		if (obj is GameObject g)
		{
			foreach (var c in g.transform.ch.ToArray()) Destroy(c.gameObject);
			g.transform.SetParent(null, false); Engine.objects.Remove(g); g.comps.ForEach(c => c.dead = true);
		}
		else if (obj is Component c) c.gameObject.comps.Remove(c);
		obj.dead = true;
	}

	public static void DontDestroyOnLoad(Object target)
	{
		var g = target as GameObject ?? (target as Component)?.gameObject;
		if (g) g.transform.root.gameObject.persistent = true;
	}

	/// <summary>
	/// MemberwiseClone copies every field of each component, private and unserialized ones
	/// included, where Unity copies only serialized data. Fields holding scene objects, or lists
	/// and arrays of them, are remapped to the copies. Other reference fields stay shared with the
	/// original.
	/// </summary>
	public static T Instantiate<T>(T original, Transform parent) where T : Object
	{
		var src = original as GameObject ?? (original as Component)?.gameObject;
		if (src == null) return (T)original.MemberwiseClone();
		var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		var root = Copy(src, parent, map).transform;
		if (parent == null) { root.position = src.transform.position; root.rotation = src.transform.rotation; }
		foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray())
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(Engine.Declared))
				{
					var v = f.GetValue(c);
					if (v is Object && map.TryGetValue(v, out var n)) f.SetValue(c, n);
					else if (v is IList l && l.Cast<object>().Any(e => e is Object))
					{
						var copy = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
						for (var i = 0; i < copy.Count; i++) if (copy[i] != null && map.TryGetValue(copy[i], out var m)) copy[i] = m;
						f.SetValue(c, copy);
					}
				}
		return (T)map[original];
	}

	static GameObject Copy(GameObject s, Transform parent, Dictionary<object, object> map)
	{
		var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeSelf = s.activeSelf };
		map[s] = g; map[s.transform] = g.transform;
		g.transform.SetParent(parent, false);
		g.transform.localPosition = s.transform.localPosition; g.transform.localRotation = s.transform.localRotation;
		foreach (var c in s.comps.Skip(1))
		{
			var k = (Component)c.MemberwiseClone(); k.gameObject = g;
			if (k is MonoBehaviour b) b.awoken = b.started = false;
			if (k is UI.Button button) button.onClick = new();
			g.comps.Add(k); map[c] = k;
		}
		foreach (var ch in s.transform.ch.ToArray()) Copy(ch.gameObject, g.transform, map);
		return g;
	}
}

public sealed class GameObject : Object
{
	internal readonly List<Component> comps = new();
	internal bool persistent;
	public Transform transform { get; }
	public bool activeSelf { get; internal set; } = true;
	public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public string tag { get; set; } = "Untagged";
	public int layer { get; set; }
	public GameObject(string name, params Type[] components)
	{
		this.name = name; comps.Add(transform = new Transform { gameObject = this }); Engine.objects.Add(this);
		foreach (var t in components) AddComponent(t);
	}
	public void SetActive(bool value) => activeSelf = value;
	public bool CompareTag(string tag) => this.tag == tag;
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type)
	{
		foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
		var c = (Component)Activator.CreateInstance(type, true);
		c.gameObject = this; comps.Add(c); return c;
	}
	public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
	public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
	public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
	public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
	IEnumerable<GameObject> Tree(bool all) => all || activeInHierarchy ? transform.ch.ToArray().SelectMany(c => c.gameObject.Tree(all)).Prepend(this) : new GameObject[0];
	public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	public void SendMessage(string methodName, object value)
	{
		foreach (var c in comps.ToArray()) Engine.Call(c, methodName, value == null ? new object[0] : new[] { value });
	}
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject?.transform;
	public override string name { get => gameObject?.name; set => gameObject.name = value; }
	public string tag { get => gameObject.tag; set => gameObject.tag = value; }
	public bool CompareTag(string tag) => gameObject.CompareTag(tag);
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
	public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
	internal bool awoken, started;
	public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
}

public class Transform : Component
{
	Transform _p;
	internal readonly List<Transform> ch = new();
	public Vector3 localPosition { get; set; }
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	public Vector3 position
	{
		get => _p == null ? localPosition : _p.position + _p.rotation * localPosition;
		set => localPosition = _p == null ? value : Quaternion.Inverse(_p.rotation) * (value - _p.position);
	}
	public Quaternion rotation
	{
		get => _p == null ? localRotation : _p.rotation * localRotation;
		set => localRotation = _p == null ? value : Quaternion.Inverse(_p.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	public Transform root => _p == null ? this : _p.root;
	public Transform parent { get => _p; set => SetParent(value); }
	public void SetParent(Transform parent) => SetParent(parent, true);
	public void SetParent(Transform parent, bool worldPositionStays)
	{
		Vector3 p = position; var r = rotation;
		_p?.ch.Remove(this); _p = parent; parent?.ch.Add(this);
		if (worldPositionStays) { position = p; rotation = r; }
	}
	public int childCount => ch.Count;
	public Transform GetChild(int index) => ch[index];
}

public class Camera : Behaviour
{
	public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
}

public class Collider : Component { public bool enabled { get; set; } = true; }
public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
public class Light : Behaviour { public float intensity { get; set; } = 1; public Color color { get; set; } = Color.white; }
public class MeshFilter : Component { public Mesh mesh { get; set; } }
public class Mesh : Object { }
public class Sprite : Object { }
/// <summary>
/// Any name gives a new Shader here, where Unity returns null for a shader it cannot find.
/// </summary>
public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

public class LineRenderer : Component
{
	Vector3[] _p = new Vector3[0];
	public int positionCount { get => _p.Length; set => Array.Resize(ref _p, value); }
	public void SetPosition(int index, Vector3 position) => _p[index] = position;
}

public class Material : Object
{
	readonly Dictionary<string, Color> _c = new();
	readonly Dictionary<string, float> _f = new();
	public Shader shader { get; set; }
	public void SetColor(string name, Color value) => _c[name] = value;
	public void SetFloat(string name, float value) => _f[name] = value;
}

public class TextAsset : Object
{
	public TextAsset(string text) => this.text = text;
	public string text { get; }
}

public class ScriptableObject : Object
{
	public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}

public static class RenderSettings
{
	public static Color fogColor { get; set; }
	public static Color ambientSkyColor { get; set; }
	public static Material skybox { get; set; } = new Material();
}
