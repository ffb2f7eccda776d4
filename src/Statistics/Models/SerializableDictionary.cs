/*
 * Holds statistics data. A string-keyed dictionary survives Unity serialization by copying itself
 * into parallel key and value lists. StatisticEntry accumulates totals, counts, averages and last
 * values. Storage wraps one such dictionary under a single data-service key and merges repeated
 * keys through a supplied add function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quests.Enums;
using UnityEngine;
using Object = System.Object;

namespace Statistics.Models
{
	public class SerializableDictionary<T> : Dictionary<string, T>, ISerializationCallbackReceiver
	{
		[SerializeField]
		private List<string> _keys;
		[SerializeField]
		private List<T> _values;

		public void OnBeforeSerialize()
		{
			_keys = new List<string>();
			_values = new List<T>();

			foreach (var item in this)
			{
				_keys.Add(item.Key);
				_values.Add(item.Value);
			}
		}

		public void OnAfterDeserialize()
		{
			// Rebuilds only as many pairs as both lists hold; a duplicate key keeps its later
			// value. After filling them, a count mismatch throws.
			Clear();
			for (int i = 0; i != Math.Min(_keys.Count, _values.Count); i++)
				this[_keys[i]] = _values[i];
			if (_keys.Count != _values.Count)
				throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", _keys.Count, _values.Count));

			// The lists are only transfer buffers, so they are emptied once the dictionary is
			// rebuilt.
			_keys.Clear();
			_values.Clear();
		}
	}

	[Serializable]
	public class StatisticEntry
	{
		public double Total;
		public double Average;
		public int Count;
		public double Last;

		public StatisticEntry(double value)
		{
			Total = value;
			Average = value;
			Count = 1;
			Last = value;
		}

		/// <summary>
		/// Mutates and returns the left operand. For example, Total 10, Count 2 plus Total 5, Count
		/// 1 gives Total 15, Count 3, Average 5, and Last takes b's value.
		/// </summary>
		public static StatisticEntry operator +(StatisticEntry a, StatisticEntry b)
		{
			a.Total += b.Total;
			a.Count += b.Count;
			a.Average = a.Total / a.Count;
			a.Last = b.Last;

			return a;
		}

		/// <summary>
		/// Count is returned widened to double; any other enum value throws.
		/// </summary>
		public double this[ValueKeyEnum value] =>
			value switch
			{
				ValueKeyEnum.Total => Total,
				ValueKeyEnum.Average => Average,
				ValueKeyEnum.Count => Count,
				ValueKeyEnum.Last => Last,
				_ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
			};
	}

	internal class Storage<T> : IEnumerable<KeyValuePair<string, T>>
	{
		private readonly string _key;
		private readonly Acme.Cloud.DataService.Interfaces.IDataService _db;

		private readonly Func<T, T, T> _add;

		private SerializableDictionary<T> _entries = new SerializableDictionary<T>();

		public Storage(string key, Acme.Cloud.DataService.Interfaces.IDataService db, Func<T, T, T> add)
		{
			_key = key;
			_db = db;
			_add = add;
		}

		public void Add(string key, T entry)
		{
			// An existing key is merged through the supplied function instead of being
			// overwritten.
			if (_entries.ContainsKey(key))
			{
				_entries[key] = _add(_entries[key], entry);
			}
			else
			{
				_entries[key] = entry;
			}
		}

		public bool ContainsKey(string key)
		{
			return _entries.ContainsKey(key);
		}

		public T Get(string key)
		{
			// A missing key returns default(T), which is null for reference types.
			return _entries.ContainsKey(key) ? _entries[key] : default;
		}

		public void Save()
		{
			_db.SetObject(_key, _entries);
			_db.Save();
		}

		public void Load()
		{
			_entries.Clear();
			// If nothing is stored under the key, the just-cleared empty dictionary is kept.
			_entries = _db.GetObject<SerializableDictionary<T>>(_key) ?? _entries;
		}

		/// <summary>
		/// Unlike Clear, this also removes the stored record.
		/// </summary>
		public void Delete()
		{
			_entries.Clear();
			_db.Delete(_key);
		}

		public void Clear()
		{
			_entries.Clear();
		}

		public void DrawAllKeys()
		{
			foreach (var item in _entries)
			{
				Debug.Log("[Storage] Key: " + item.Key);
			}
		}

		public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
		{
			return _entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _entries.GetEnumerator();
		}
	}
}
