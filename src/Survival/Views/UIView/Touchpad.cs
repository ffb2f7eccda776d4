using System;
using Acme.Joys;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Views.UIView
{
    /// <summary>
    /// A pad on the screen: a look pad turns the camera by the finger's drag, a move pad walks
    /// towards it. A press on the action button is followed too, at its own rate.
    /// </summary>
    public class Touchpad : MonoBehaviour, IDragHandler, IPointerUpHandler
    {
        [SerializeField] private bool _move;
        [SerializeField] private float _rate = 0.5f;

        private JoysPlayer _player;
        private PointerEventData _activity;
        private float _activityRate;

        public void Listen(JoysPlayer player)
        {
            _player = player;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_move)
            {
                _player.Move = eventData.delta.normalized;
            }
            else
            {
                _player.Look += eventData.delta * _rate;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_move)
            {
                _player.Move = Vector2.zero;
            }
        }

        public void OnActivityPresed(PointerEventData eventData, float value)
        {
            _activity = eventData;
            _activityRate = value;
        }

        private void Update()
        {
            if (_activity != null && _player != null)
            {
                _player.Look += _activity.delta * _activityRate;
            }
        }
    }

    /// <summary>
    /// Tells when a button is pressed and released.
    /// </summary>
    public class UIPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action<bool, PointerEventData> OnPress;

        public void OnPointerDown(PointerEventData eventData) => OnPress?.Invoke(true, eventData);
        public void OnPointerUp(PointerEventData eventData) => OnPress?.Invoke(false, eventData);
    }
}
