using UnityEngine;

namespace Other.ScriptableObject
{
    /// <summary>
    /// Clock settings: the world clock counts minutes, MinutesInDay to a day, and starts at StartHour.
    /// </summary>
    public class WorldTime : UnityEngine.ScriptableObject
    {
        [SerializeField] private int _minutesInDay = 1440;
        [SerializeField] private int _startHour = 8;

        public float TimeSpeed { get; set; } = 1;
        public int MinutesInDay => _minutesInDay;
        public int StartHour => _startHour;
    }
}
