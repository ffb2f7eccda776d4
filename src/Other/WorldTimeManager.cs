/*
 * Owns the world clock. It registers the "WorldTime" and "TotalPlayerTime" observables and starts
 * the clock at the configured start hour. On each Step it adds the frame's delta time, scaled by
 * the time speed, to both values. SetTime replaces both values from a save, but only when the
 * saved world time is positive. The pause listener keeps IsPaused up to date.
 */
using Observer;
using Observer.Models;
using Other.ScriptableObject;
using Save.Models;
using Spreadsheets.Stepables;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Other
{
    public class WorldTimeManager : IStepable
    {
        public bool IsPaused { get; private set; }

        private readonly ObserverManager _observerManager;
        private readonly WorldTime _worldTime;

        public WorldTimeManager(Pause pause, ObserverManager observerManager, WorldTime worldTime)
        {
            _observerManager = observerManager;
            _worldTime = worldTime;

            // Every construction resets the shared time speed to 1.
            _worldTime.TimeSpeed = 1;
            pause.Listen(p => IsPaused = p);

            _observerManager.RegisterObservable(_observableCurrentTime);
            _observerManager.RegisterObservable(_observableTotalPlayerTime);

            // For example, MinutesInDay = 1440 and StartHour = 8 give 1440 / 24 * 8 = 480.
            _curentTime = _worldTime.MinutesInDay / 24f * _worldTime.StartHour;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so both observables already exist
        /// when the constructor registers them.
        /// </summary>
        private readonly Observable<float> _observableCurrentTime = new Observable<float>("WorldTime", true);

        private readonly Observable<float> _observableTotalPlayerTime = new Observable<float>("TotalPlayerTime", true);

        private float _curentTime
        {
            get => _observableCurrentTime.Value;
            set => _observableCurrentTime.SetValue(value);
        }

        private float _liveTime
        {
            get => _observableTotalPlayerTime.Value;
            set => _observableTotalPlayerTime.SetValue(value);
        }

        public void SetTime(PlayerJson player)
        {
            // A saved world time of zero keeps the start-hour value and leaves the total time
            // untouched.
            if (player.CurrentWorldTime > 0)
            {
                _curentTime = player.CurrentWorldTime;
                _liveTime = player.TotalPlayerTime;
            }
        }


        public void Step()
        {
            // Both values keep growing without wrapping at the end of a day.
            _curentTime += Time.deltaTime * _worldTime.TimeSpeed;
            _liveTime += Time.deltaTime * _worldTime.TimeSpeed;
        }
    }
}
