/*
 * Zenject signals carrying a statistic key with a value, the key alone, or the key with an entry.
 */
using Statistics.Models;
using Zenject;

namespace Statistics.Signals
{
	public class StatisticsAdd : Signal<string, double, StatisticsAdd>
	{
	}

	public class StatisticsInc : Signal<string, StatisticsInc>
	{
	}
	
	public class StatisticEvent : Signal<string, StatisticEntry, StatisticEvent>
	{
	}
}
