// Stand-in for UnityEngine's player loop and services: Time, Engine (frames driven by the host), Debug, Application, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Time
{
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
	public static float realtimeSinceStartup { get; internal set; }
}

/// <summary>Stand-in only: the host plays Unity's player loop through Frame; SceneManager.Load empties the old scene through Clear.</summary>
public static class Engine
{
	internal static readonly List<GameObject> objects = new();
	internal static readonly List<(MonoBehaviour m, string n, float at)> invokes = new();
	static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new();
	internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static void Frame(float deltaTime)
	{
		Time.deltaTime = deltaTime; Time.time += deltaTime; Time.realtimeSinceStartup += deltaTime;
		var all = Object.FindObjectsOfType<MonoBehaviour>(true);
		static bool On(MonoBehaviour m) => m && m.gameObject.activeInHierarchy;
		foreach (var m in all) if (!m.awoken && On(m)) { m.awoken = true; Call(m, "Awake"); }
		foreach (var m in all) if (m.awoken && !m.started && m.enabled && On(m)) { m.started = true; Call(m, "Start"); }
		foreach (var m in all) if (m.started && m.enabled && On(m)) Call(m, "Update");
		foreach (var i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToArray())
		{
			invokes.Remove(i);
			if (i.m) Call(i.m, i.n);
		}
		SceneManager.RunPending();
	}

	public static void Clear()
	{
		foreach (var g in objects.Where(g => g.transform.parent == null && !g.persistent).ToArray()) Object.Destroy(g);
		invokes.RemoveAll(i => !i.m);
	}

	// Calls the instance method (any visibility, own or inherited) with that name and arity; errors are logged, like Unity.
	internal static void Call(object o, string name, params object[] args)
	{
		var key = (o.GetType(), name, args.Length);
		if (!_methods.TryGetValue(key, out var m))
			for (var t = key.Item1; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(Declared)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
		_methods[key] = m;
		try { m?.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null); }
		catch (Exception e) { Debug.LogError(e.ToString()); }
	}
}

public static class Debug
{
	public static void Log(object message) => Console.Out.WriteLine(message);
	/// <summary>
	/// Goes to standard output just like Log; Unity records it as an error.
	/// </summary>
	public static void LogError(object message) => Console.Out.WriteLine(message);
}

public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

public static class Application
{
	/// <summary>
	/// Always true here; in Unity it is false in the editor outside play mode.
	/// </summary>
	public static bool isPlaying => true;
	public static string version => (Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "1.0").Split('+')[0];
	public static string persistentDataPath
	{
		get
		{
			var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
			Directory.CreateDirectory(p);
			return p;
		}
	}
	// As Unity asks the device: this machine's own network state.
	public static NetworkReachability internetReachability =>
		NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
	/// <summary>
	/// Only logs; Unity opens the URL.
	/// </summary>
	public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
	public static event Action quitting;
	/// <summary>
	/// Only raises quitting; Unity also closes the player.
	/// </summary>
	public static void Quit() => quitting?.Invoke();
}

public static class Resources
{
	public static T Load<T>(string path) where T : Object
	{
		// Only text assets from .json or .txt files are loaded here; Unity's Resources.Load loads
		// any asset type from Resources folders.
		if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
		foreach (var ext in new[] { ".json", ".txt" })
		{
			var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
			if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } as T;
		}
		return null;
	}
}
