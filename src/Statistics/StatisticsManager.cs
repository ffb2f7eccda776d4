using Acme.Cloud.DataService.Interfaces;
using Statistics.Models;
using Statistics.Signals;

namespace Statistics
{
	/// <summary>
	/// Counts every statistic twice: for this game (local, emptied by a new game) and over all
	/// games (global). Both are loaded when created and stored by SaveLocal.
	/// </summary>
	public class StatisticsManager
	{
		private readonly Storage<StatisticEntry> _local;
		private readonly Storage<StatisticEntry> _global;
		private readonly StatisticEvent _statisticEvent;

		public StatisticsManager(IDataService data, StatisticsAdd statisticsAdd, StatisticsInc statisticsInc,
			StatisticEvent statisticEvent)
		{
			_local = new Storage<StatisticEntry>("Statistics.Local", data, (a, b) => a + b);
			_global = new Storage<StatisticEntry>("Statistics.Global", data, (a, b) => a + b);
			_statisticEvent = statisticEvent;

			_local.Load();
			_global.Load();

			statisticsAdd.Listen(Add);
			statisticsInc.Listen(key => Add(key, 1));
		}

		private void Add(string key, double value)
		{
			// Each storage gets its own entry, because + changes its left operand in place.
			_local.Add(key, new StatisticEntry(value));
			_global.Add(key, new StatisticEntry(value));
			_statisticEvent.Fire(key, _local.Get(key));
		}

		/// <summary>
		/// This game's total, 0 when never recorded.
		/// </summary>
		public double Get(string key)
		{
			return _local.Get(key)?.Total ?? 0;
		}

		/// <summary>
		/// This game's entry, which counts the earlier sessions of this game too; null when never
		/// recorded.
		/// </summary>
		public StatisticEntry GetEntry(string key)
		{
			return _local.Get(key);
		}

		/// <summary>
		/// This game's entry, or an empty one when never recorded.
		/// </summary>
		public StatisticEntry GetLocalEntry(string key)
		{
			return _local.Get(key) ?? new StatisticEntry(0) { Count = 0 };
		}

		public StatisticEntry GetGlobalEntry(string key)
		{
			return _global.Get(key);
		}

		public void SaveLocal()
		{
			_local.Save();
			_global.Save();
		}

		public void ClearLocal()
		{
			_local.Clear();
		}
	}
}
