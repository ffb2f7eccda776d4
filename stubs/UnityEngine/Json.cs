// Stand-in for UnityEngine.JsonUtility: Unity's serialization rules (fields only, callbacks) on top of Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine;

/// <summary>
/// JsonUtility here runs on Newtonsoft.Json and keeps Unity's field rules. Unlike Unity's
/// JsonUtility, it also reads and writes a top-level array or List&lt;T&gt;, and it serializes
/// fields of nested class types that lack [Serializable].
/// </summary>
public interface ISerializationCallbackReceiver
{
	void OnBeforeSerialize();
	void OnAfterDeserialize();
}

public static class JsonUtility
{
	static JsonSerializerSettings Settings(bool pretty) => new()
	{
		ContractResolver = Resolver.Instance, ObjectCreationHandling = ObjectCreationHandling.Replace,
		Formatting = pretty ? Formatting.Indented : Formatting.None
	};
	public static string ToJson(object obj) => ToJson(obj, false);
	public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, Settings(prettyPrint));
	public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
	public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Settings(false));
	public static void FromJsonOverwrite(string json, object target) => JsonConvert.PopulateObject(json, target, Settings(false));

	class Resolver : DefaultContractResolver
	{
		internal static readonly Resolver Instance = new();

		// Only arrays and List<T> are JSON arrays; every other class (even a Dictionary) is an object of its fields.
		protected override JsonContract CreateContract(Type t)
		{
			var c = base.CreateContract(t);
			if (c is JsonDictionaryContract || c is JsonISerializableContract || c is JsonArrayContract && !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				c = CreateObjectContract(t);
			if (c is JsonObjectContract o)
			{
				var k = t.GetConstructor(Engine.Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				o.DefaultCreator = k != null ? () => k.Invoke(null) : () => RuntimeHelpers.GetUninitializedObject(t);
				o.DefaultCreatorNonPublic = false;
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
				{
					o.OnSerializingCallbacks.Add((x, _) => ((ISerializationCallbackReceiver)x).OnBeforeSerialize());
					o.OnDeserializedCallbacks.Add((x, _) => ((ISerializationCallbackReceiver)x).OnAfterDeserialize());
				}
			}
			return c;
		}

		protected override List<MemberInfo> GetSerializableMembers(Type t)
		{
			var l = new List<MemberInfo>();
			for (var x = t; x != null && x != typeof(object); x = x.BaseType)
				l.InsertRange(0, x.GetFields(Engine.Declared).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
			return l.GroupBy(m => m.Name).Select(g => g.Last()).ToList();
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var p = base.CreateProperty(member, memberSerialization);
			p.Readable = p.Writable = true;
			return p;
		}
	}
}
