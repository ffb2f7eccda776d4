/*
 * Casts a projectile from the rod tip and draws a two-point line from the rod to it. Drop places
 * the projectile at the rod, aims it along the camera and starts a ballistic flight. Update
 * advances that flight each frame and raycasts from the previous position to the new one, so a
 * fast step cannot pass through a collider unseen. The first hit ends the flight and calls the
 * water or miss callback stored by Listen. Those callbacks are invoked without a null check, so
 * Listen must come before a flight can end.
 */
using System;
using Survival.Components.Tags;
using UnityEngine;

namespace Survival.Drawers
{
    public class FishingDrawer : MonoBehaviour
    {
        [SerializeField]
        private LineRenderer _line;

        [SerializeField]
        private float _speed;

        [SerializeField]
        private float _gravity;

        private Transform _camera;
        private Transform _startPosition;

        private Vector3 _velocity;

        private Vector3 _position;
        private Vector3 _previous;
        private RaycastHit _hit;

        private bool _flying;

        private Action _onCollide;
        private Action _onMiss;

        private int _peckCount;

        private void Start()
        {
            // The line's anchor is the first FishingRodTag found in the scene. The object then
            // hides itself until Drop is called.
            _startPosition = FindObjectOfType<FishingRodTag>().transform;
            _camera = Camera.main.transform;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            // The line is refreshed before the flight check, so it keeps following the projectile
            // after it has landed.
            _line.SetPosition(0, _startPosition.position);
            _line.SetPosition(1, transform.position);

            if (!_flying)
            {
                return;
            }

            // Position moves with the current velocity and gravity is applied afterwards. The arc
            // therefore bends starting from the next frame.
            _position += _velocity * Time.deltaTime;
            var direction = _position - _previous;
            var distance = direction.magnitude;
            direction /= distance;
            if (distance > 0 && Physics.Raycast(_previous, direction, out _hit, distance))
            {
                _flying = false;
                _position = _hit.point;
                transform.position = _hit.point;
                if (_hit.collider.CompareTag("Water"))
                {
                    _onCollide();
                }
                else
                {
                    _onMiss();
                }
            }

            // The next raycast starts where the projectile was shown this frame.
            _previous = transform.position;
            transform.position = _position;
            _velocity.y -= _gravity * Time.deltaTime;

            transform.rotation = Quaternion.LookRotation(direction);
        }

        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _startPosition.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;
            // The start speed is half of _speed along the camera's forward axis. For example,
            // _speed 20 gives 10 units per second.
            _velocity = _speed * transform.TransformDirection(new Vector3(0f, 0f, 0.5f));
            _flying = true;
        }

        /// <summary>
        /// Besides hiding the object, this sets both line points to the origin.
        /// </summary>
        public void Disable()
        {
            gameObject.SetActive(false);
            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);
        }

        /// <summary>
        /// Replaces both callbacks. Unlisten sets them back to null.
        /// </summary>
        public void Listen(Action onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }
    }
}
