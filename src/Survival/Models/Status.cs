using System;
using UnityEngine;

namespace Survival.Models
{
    /// <summary>
    /// A status of the player, such as "Hunger", kept between 0 and Maximum; it starts full.
    /// </summary>
    [Serializable]
    public class Status
    {
        [SerializeField] private string _uid;
        [SerializeField] private int _maximum = 100;
        [SerializeField] private float _fall;
        private int? _value;

        public string Uid => _uid;
        public int Value => _value ?? _maximum;
        public int Maximum => _maximum;

        /// <summary>
        /// How much the status falls in a second of play.
        /// </summary>
        public float Fall => _fall;

        public void SetValue(int value)
        {
            _value = Mathf.Clamp(value, 0, _maximum);
        }
    }

    /// <summary>
    /// The player's statuses, read from Resources/Statuses.
    /// </summary>
    [Serializable]
    public class PlayerStatus
    {
        [SerializeField] private Status _health;
        [SerializeField] private Status _hunger;
        [SerializeField] private Status _thirst;

        public Status Health => _health;
        public Status Hunger => _hunger;
        public Status Thirst => _thirst;
    }
}
