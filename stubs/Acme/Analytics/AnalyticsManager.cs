// Stand-in for the maker's Acme.Analytics (an analytics service; not rebuilt): events are logged.
using System.Collections.Generic;
using UnityEngine;

namespace Acme.Analytics
{
	public class AnalyticsManager
	{
		public void Event(string name, Dictionary<string, object> parameters = null)
		{
			var line = "[Analytics] " + name;
			if (parameters != null)
			{
				foreach (var parameter in parameters)
				{
					line += " " + parameter.Key + "=" + parameter.Value;
				}
			}
			Debug.Log(line);
		}
	}
}
