/*
 * Reads and writes the player's save object under a fixed key through the data service, and loads
 * or saves the containers and station entries along with it. GetPlayerJson loads once and caches
 * the result. Create replaces the cache with a fresh object and clears the containers. Save copies
 * the containers back into the object before writing.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Containers.Models;
using Save.Models;

namespace Survival.Controllers
{
	/// <summary>
	/// The player's save under "Player.Data"; the containers and the stations' numbers are saved
	/// and loaded with it.
	/// </summary>
	public class PlayerManager
	{
		private const string Key = "Player.Data";

		private readonly IDataService _data;
		private readonly ContainersFactory _containers;
		private PlayerJson _player;

		public PlayerManager(IDataService data, ContainersFactory containers)
		{
			_data = data;
			_containers = containers;
		}

		public bool IsNewPlayer => !_data.HasKey(Key);

		public PlayerJson GetPlayerJson()
		{
			if (_player == null)
			{
				_player = _data.GetObject<PlayerJson>(Key);
				// If no object is saved, _player stays null, so the next call reads the data
				// again.
				_containers.Load(_player?.Containers, _player?.Stations);
			}

			return _player;
		}

		public PlayerJson Create()
		{
			_player = new PlayerJson();
			_containers.Clear();
			return _player;
		}

		public void Save()
		{
			// Save writes into _player, so GetPlayerJson or Create must have produced one first.
			_player.Containers = _containers.Save();
			_player.Stations = _containers.SaveEntries();
			_data.SetObject(Key, _player);
			_data.SetBool("SaveGameIs", true);
			_data.Save();
		}

		public void RemoveAllContainers()
		{
			_containers.Clear();
			GetPlayerJson().Containers = new List<StorageJson>();
		}
	}
}
