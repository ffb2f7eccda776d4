// Stand-in for the maker's Acme.Cloud.DataService (a key-value save store; can't be had): one JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using Newtonsoft.Json;
using UnityEngine;

namespace Acme.Cloud.DataService
{
	public class LocalDataService : IDataService
	{
		private readonly string _path;
		private readonly Dictionary<string, string> _values;

		public LocalDataService()
		{
			_path = Path.Combine(Application.persistentDataPath, "data.json");
			_values = File.Exists(_path)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path))
				: new Dictionary<string, string>();
		}

		public T GetObject<T>(string key) => _values.TryGetValue(key, out var text) ? JsonUtility.FromJson<T>(text) : default;

		public void SetObject<T>(string key, T value) => _values[key] = JsonUtility.ToJson(value);

		public string GetString(string key) => _values.TryGetValue(key, out var text) ? text : null;

		public void SetString(string key, string value) => _values[key] = value;

		public bool GetBool(string key) => bool.TryParse(GetString(key), out var value) && value;

		public void SetBool(string key, bool value) => _values[key] = value.ToString();

		public int GetInt(string key, int defaultValue) => int.TryParse(GetString(key), out var value) ? value : defaultValue;

		public void SetInt(string key, int value) => _values[key] = value.ToString();

		public bool HasKey(string key) => _values.ContainsKey(key);

		public void Delete(string key) => _values.Remove(key);

		public void Save() => File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
	}
}
