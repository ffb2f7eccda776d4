/*
 * Keeps one StationInstance per station uid, built on first request from the settings read into
 * Stations. Current holds the station the player opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Survival.Controllers
{
	/// <summary>
	/// The stations of the raft, read from Resources/Stations; Current is the one the player opened.
	/// </summary>
	public class StationManager
	{
		private readonly Stations _stations;
		private readonly ContainersFactory _containers;
		private readonly Items _db;
		private readonly Dictionary<string, StationInstance> _instances = new Dictionary<string, StationInstance>();

		public StationManager(Stations stations, ContainersFactory containers, Items db)
		{
			_stations = stations;
			_containers = containers;
			_db = db;
		}

		public StationInstance Current { get; set; }

		public StationInstance Get(string uid)
		{
			if (!_instances.TryGetValue(uid, out var instance))
			{
				// First throws when no settings carry this uid. The new instance is cached, so
				// later calls share its state.
				instance = new StationInstance(_stations.All.First(x => x.Uid == uid), _containers, _db);
				_instances[uid] = instance;
			}

			return instance;
		}

		[Serializable]
		public class Stations
		{
			/// <summary>
			/// JsonUtility fills this array from the serialized field's name.
			/// </summary>
			[SerializeField] private StationInstance.Settings[] _stations;

			public StationInstance.Settings[] All => _stations;
		}
	}
}
