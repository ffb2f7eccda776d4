using System;

namespace Other
{
    public static class TimeManager
    {
        /// <summary>
        /// Rounds to whole seconds, e.g. 95.6 gives "00:01:36".
        /// </summary>
        public static string RoundTime(double seconds)
        {
            return TimeSpan.FromSeconds(Math.Round(seconds)).ToString("c");
        }
    }
}
