using System.Collections.Generic;
using LoadLevelManager;
using Statistics.Signals;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
	/// <summary>
	/// While listened, hunger and thirst fall with time; when either is empty, health falls, and
	/// at no health the player dies of it. Eating and drinking give the item's amounts back.
	/// </summary>
	public class StatusManager : ITickable
	{
		private readonly PlayerStatus _status;
		private readonly StatisticsInc _statisticsInc;
		private readonly SaveGameManager _save;
		private readonly LevelManager _levelManager;
		private readonly Dictionary<Status, float> _fallen = new Dictionary<Status, float>();
		private bool _listen;

		public StatusManager(PlayerStatus status, Consume consume, StatisticsInc statisticsInc, SaveGameManager save,
			LevelManager levelManager)
		{
			_status = status;
			_statisticsInc = statisticsInc;
			_save = save;
			_levelManager = levelManager;
			consume.Listen(OnConsume);
		}

		public void Listen()
		{
			_listen = true;
		}

		public void Unlisten()
		{
			_listen = false;
		}

		public void Tick()
		{
			if (!_listen)
			{
				return;
			}

			Fall(_status.Hunger, _status.Hunger.Fall);
			Fall(_status.Thirst, _status.Thirst.Fall);

			var empty = _status.Hunger.Value == 0 ? _status.Hunger : _status.Thirst.Value == 0 ? _status.Thirst : null;
			if (empty != null)
			{
				Fall(_status.Health, _status.Health.Fall);
				if (_status.Health.Value == 0)
				{
					Die(empty.Uid);
				}
			}
		}

		/// <summary>
		/// The fall is summed until it makes a whole point.
		/// </summary>
		private void Fall(Status status, float perSecond)
		{
			_fallen.TryGetValue(status, out var fallen);
			fallen += perSecond * Time.deltaTime;
			status.SetValue(status.Value - (int) fallen);
			_fallen[status] = fallen - (int) fallen;
		}

		private void Die(string reason)
		{
			_listen = false;
			var player = _save.GetPlayer();
			player.IsDie = true;
			player.Death = reason;
			player.RespawnType = RespawnType.None;
			_statisticsInc.Fire("player.death");
			_save.Save();
			_levelManager.LoadScene("GameOver");
		}

		private void OnConsume(Item item)
		{
			_status.Health.SetValue(_status.Health.Value + item.OnConsume.Health);
			_status.Hunger.SetValue(_status.Hunger.Value + item.OnConsume.Hunger);
			_status.Thirst.SetValue(_status.Thirst.Value + item.OnConsume.Thirst);
		}
	}
}
