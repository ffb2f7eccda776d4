/*
 * Drives a light from the shared world clock. Each frame it reads the "WorldTime" observer and
 * turns the time of day into a phase from 0 to 1, counted from the configured sunrise. That phase
 * samples curves and gradients for light intensity, sun color, fog, ambient sky and skybox
 * atmosphere thickness. The x rotation eases toward 360 times the phase. Start registers a "Day"
 * observable, fetches the clock observer and then snaps everything at once through HardSetTime.
 * The "Day" observable reads Night once the phase passes 0.6, and Day otherwise.
 */
using Observer;
using Observer.Interfaces;
using Observer.Models;
using Other.Enums;
using Other.ScriptableObject;
using Other.Structures;
using UnityEngine;
using Zenject;

namespace Other
{
    [RequireComponent(typeof(Light))]
    public class Sun : MonoBehaviour
    {
        [Inject] private ObserverManager _observerManager;
        [Inject] private WorldTime _worldTime;

        [Header("------Light Color------"), SerializeField]
        private Light _light;

        /// <summary>
        /// This light gets the same intensity as the main light but never changes color.
        /// </summary>
        [SerializeField] private Light _light2;
        [SerializeField] private AnimationCurve _sunLight;
        [SerializeField] private AnimationCurve _atmosphereThickness;

        [SerializeField] private Gradient _gradientSun;
        [SerializeField] private Gradient _gradientFog;
        [SerializeField] private Gradient _gradientAmbient;

        /// <summary>
        /// The sunrise hour and minutes set where phase 0 falls within the day.
        /// </summary>
        [SerializeField] private int _sunriseHour;
        [SerializeField] private int _sunriseMinutes;

        private readonly Observable<DayState> _observableDay = new Observable<DayState>("Day", true);
        private DayState _day
        {
            get => _observableDay.Value;
            set => _observableDay.SetValue(value);
        }

        private float _targetAngle;
        private Vector3 _eulerAngles;

        private float _state;
        private float _oldState;

        private float _sunrise;
        private float _sunLerp;

        private IObserver<float> _currentTime;
        
        private GameTime _gameTime;

        private void Awake()
        {
            // Replaces any serialized _light with the Light on this object, which RequireComponent
            // ensures exists.
            _light = GetComponent<Light>();
        }

        private void Start()
        {
            _observerManager.RegisterObservable(_observableDay);

            _currentTime = _observerManager.GetObserver<float>("WorldTime");
            
            _gameTime = new GameTime(_currentTime.Value);
            
            // Gives sunrise as a fraction of the day. For example, 6:30 gives (6 + 30/60) / 24 ≈
            // 0.271.
            _sunrise = (_sunriseHour + _sunriseMinutes / 60f) / 24;
            // Degrees of rotation per clock unit. With MinutesInDay = 1440, this is 0.25.
            _sunLerp = 360f / _worldTime.MinutesInDay;

            // The scene's y and z rotation are kept, and only x is driven from the phase.
            _eulerAngles = transform.eulerAngles;
            HardSetTime();
        }

        void Update()
        {
            CalculateState();

            _light.intensity = _sunLight.Evaluate(_state);
            _light2.intensity = _sunLight.Evaluate(_state);
            _light.color = _gradientSun.Evaluate(_state);

            RenderSettings.fogColor = _gradientFog.Evaluate(_state);
            RenderSettings.ambientSkyColor = _gradientAmbient.Evaluate(_state);
            RenderSettings.skybox.SetFloat("_AtmosphereThickness", _atmosphereThickness.Evaluate(_state));

            _targetAngle = 360 * _state;

            // The step size is _sunLerp times the clock units that pass this frame, so the
            // rotation keeps pace with the clock. MoveTowardsAngle takes the shorter way round, so
            // the jump of the target from near 360 back to 0 does not make the sun spin backwards.
            _eulerAngles.x = Mathf.MoveTowardsAngle(_eulerAngles.x, _targetAngle, _sunLerp * _worldTime.TimeSpeed * Time.deltaTime);
            transform.eulerAngles = _eulerAngles;

            // The phase is counted from sunrise. With sunrise at 0.25, a phase above 0.6 means the
            // clock is past 0.85 of the day (20:24 on a 24-hour scale), and it stays Night until
            // the phase wraps at sunrise.
            if (_state > 0.6)
            {
                // Assigning only on change avoids calling SetValue every frame.
                if (_day != DayState.Night)
                    _day = DayState.Night;
            }
            else
            {
                if (_day != DayState.Day)
                    _day = DayState.Day;
            }
        }

        /// <summary>
        /// Applies the same settings as Update, but sets the angle directly with no easing and
        /// always assigns the day state.
        /// </summary>
        private void HardSetTime()
        {
            CalculateState();

            _light.intensity = _sunLight.Evaluate(_state);
            _light2.intensity = _sunLight.Evaluate(_state);
            _light.color = _gradientSun.Evaluate(_state);

            RenderSettings.fogColor = _gradientFog.Evaluate(_state);
            RenderSettings.ambientSkyColor = _gradientAmbient.Evaluate(_state);
            RenderSettings.skybox.SetFloat("_AtmosphereThickness", _atmosphereThickness.Evaluate(_state));

            _eulerAngles.x = 360 * _state;
            transform.eulerAngles = _eulerAngles;

            if (_state > 0.6)
            {
                _day = DayState.Night;
            }
            else
            {
                _day = DayState.Day;
            }
        }

        private void CalculateState()
        {
            // Rebuilds the time from the observer on every call, so the value created in Start is
            // only a starting point.
            _gameTime = new GameTime(_currentTime.Value);
            
            // The cast makes this a float division, which gives the fraction of the day that has
            // passed.
            var percentage = (float)_gameTime.TotalMinutesInThisDay / _worldTime.MinutesInDay;
            // Shifts the day fraction so that sunrise becomes 0. For example, with sunrise at
            // 0.25, a fraction of 0.1 gives 1 + 0.1 - 0.25 = 0.85, and a fraction of 0.5 gives
            // 0.25.
            _state = percentage < _sunrise ? 1 + percentage - _sunrise : percentage - _sunrise;
        }
    }
}
