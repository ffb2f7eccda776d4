/*
 * Throws a hook from the hand, flies it under gravity until a raycast against _maskHit hits
 * something, then gathers items around it and reels it toward the camera. The input methods drive
 * a cycle of None, Drop and Pull. The first PressStart copies the held object's mesh and starts a
 * charge timer. Press turns the time held into a 0 to 1 force, which Drop uses as the throw
 * strength. Later PressStart calls first enter Pull and then turn on reeling. While the hook
 * rests, overlapping items are parented to it. Take returns their ids and resets the cycle to
 * None.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Signals;
using Zenject;
using UnityEngine;

namespace Survival.Drawers
{
    public class HookDrawer : MonoBehaviour
    {
        [Inject]
        private ArmsDrawer _armsDrawer;

        [Inject]
        private AddSpecialItem _getSpecial;

        [SerializeField]
        private LineRenderer _line;

        [SerializeField]
        private float _speed;
        [SerializeField]
        private float _hookBackSpeed = 3;

        [SerializeField]
        private float _gravity;

        private Transform _camera;
        private Transform _hand;

        private Vector3 _velocity;

        private Vector3 _position;
        private Vector3 _previous;
        private RaycastHit _hit;

        [SerializeField]
        private LayerMask _mask;

        [SerializeField]
        private LayerMask _maskHit;

        [SerializeField]
        [Header("-----Drop Object Mesh-----")]
        private MeshFilter _mesh;

        private bool _flying;
        /// <summary>
        /// True from Drop until the first raycast hit.
        /// </summary>
        public bool Flying => _flying;

        private Action<double> _onCollide;
        private Action _onMiss;
        /// <summary>
        /// Items attached while the hook rests. Take destroys them and empties the list.
        /// </summary>
        private readonly List<PickableComponent> _pickable = new List<PickableComponent>();
        private int _defaultMask;

        private float _pressTime;
        private float _force;
        /// <summary>
        /// Seconds of holding needed for full throw force.
        /// </summary>
        private float _actionTime = 1f;
        private float _hookStartPullDist;

        private Vector2 _hookOnPlane;
        private Vector2 _cameraOnPlane;

        private HookState _state;

        private bool _pull;
        /// <summary>
        /// The rotation the hook eases toward while reeling. A water or item hit sets it to the
        /// hook's yaw and roll with the pitch removed.
        /// </summary>
        private Quaternion _finalLook = Quaternion.identity;

        private string _objectName;

        private void Start()
        {
            _hand = FindObjectOfType<HandTag>().transform;
            _camera = Camera.main.transform;
            gameObject.SetActive(false);
            _defaultMask = LayerMask.NameToLayer("Default");
        }

        private void Update()
        {
            _line.SetPosition(0, _hand.position);
            _line.SetPosition(1, transform.position);

            if (_flying)
            {
                _position += _velocity * Time.deltaTime;
                var direction = _position - _previous;
                var distance = direction.magnitude;
                // A zero step yields a NaN direction; the distance checks guard the raycast and
                // the rotation below.
                direction /= distance;
                // Only layers in _maskHit can stop the hook. A Water or Item tag reports a catch
                // along with the horizontal camera distance, and any other collider reports a
                // miss.
                if (distance > 0 && Physics.Raycast(_previous, direction, out _hit, distance, _maskHit))
                {
                    _flying = false;
                    _position = _hit.point;
                    transform.position = _hit.point;
                    if (_hit.collider.CompareTag("Water") || _hit.collider.CompareTag("Item"))
                    {
                        _finalLook = Quaternion.Euler(0f, transform.eulerAngles.y, transform.eulerAngles.z);
                        _onCollide(HookDistanceAtCamInV2());
                    }
                    else
                    {
                        _onMiss();
                    }
                }

                _previous = transform.position;
                transform.position = _position;
                _velocity.y -= _gravity * Time.deltaTime;

                if (distance > 0)
                {
                    transform.rotation = Quaternion.LookRotation(direction);
                }
            }
            else
            {
                // Runs every frame while the hook is active and not flying. Each collider in _mask
                // within radius 1 is expected to carry both FloatingItemComponent and
                // PickableComponent, because neither lookup is checked.
                var stuff = Physics.OverlapSphere(transform.position, 1f, _mask);
                foreach (var go in stuff)
                {
                    D.Log(new object[]
                    {
                        "Overlap",
                        go.name
                    });
                    go.GetComponent<FloatingItemComponent>().IsFloating = false;
                    var pickable = go.GetComponent<PickableComponent>();
                    pickable.Disable();
                    pickable.IsPickable = false;
                    go.transform.SetParent(transform);
                    // The item is now a child of the hook and is tweened onto the hook's origin
                    // over 0.4 seconds.
                    go.transform.DOLocalMove(Vector3.zero, 0.4f);
                    _pickable.Add(pickable);
                }
            }

            // Reeling runs whenever _pull is set, whether or not the hook is still flying.
            if (_pull)
            {
                HookMoveToCam();
            }
        }

        private void HookMoveToCam()
        {
            if (transform.rotation != _finalLook)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, _finalLook, 30f * Time.deltaTime);
            }

            // Moves the hook only across the ground plane, toward the camera's x and z, at _speed
            // / _hookBackSpeed units per second. For example, 12 / 3 gives 4 units per second.
            transform.position = Vector3.MoveTowards(transform.position,
                new Vector3(_camera.position.x, transform.position.y, _camera.position.z), (_speed / _hookBackSpeed) * Time.deltaTime);
        }

        /// <summary>
        /// Distance in the x–z plane, ignoring height. For example, a hook at x 3, z 4 and a camera
        /// at the origin give 5.
        /// </summary>
        private float HookDistanceAtCamInV2()
        {
            _hookOnPlane.Set(transform.position.x, transform.position.z);
            _cameraOnPlane.Set(_camera.position.x, _camera.position.z);
            return Mathf.Clamp(Vector2.Distance(_hookOnPlane, _cameraOnPlane), 0f, int.MaxValue);
        }

        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _hand.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;
            // The forward speed is _speed times the charged force. With force 0, the hook starts
            // at rest and only gravity moves it.
            _velocity = _speed * transform.TransformDirection(new Vector3(0f, 0f, 1f) * _force);
            _flying = true;
        }

        /// <summary>
        /// Hides the hook and sorts the attached items. Ordinary items return their Uid, and each
        /// special item fires _getSpecial with its Uid instead. Every attached item is destroyed
        /// either way.
        /// </summary>
        public string[] Take()
        {
            gameObject.SetActive(false);
            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);

            var available = new List<string>();
            for (var i = 0; i < _pickable.Count; i++)
            {
                if (_pickable[i].Special == false)
                    available.Add(_pickable[i].Uid);
                else
                    _getSpecial.Fire(_pickable[i].Uid);

                _pickable[i].Destroy();
            }

            _pickable.Clear();
            _state = HookState.None;

            return available.ToArray();
        }

        public void Listen(Action<double> onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }

        /// <summary>
        /// The first press in None begins a charge. A press in Drop switches to Pull and records
        /// the starting distance. A press in Pull starts reeling.
        /// </summary>
        public void PressStart()
        {
            if (_state == HookState.None)
            {
                SetDropObjectMesh();
                _state = HookState.Drop;
                _pressTime = Time.time;
            }
            else if (_state == HookState.Drop)
            {
                _state = HookState.Pull;
                _hookStartPullDist = HookDistanceAtCamInV2();
            }
            else
            {
                _pull = true;
            }
        }

        private void SetDropObjectMesh()
        {
            var go = _armsDrawer.Current;
            // The mesh is copied only when the held object's name differs from the last one
            // copied.
            if (_objectName == go.name) return;
            var meshFilter = go.GetComponentInChildren<MeshFilter>();
            _mesh.mesh = meshFilter.mesh;
            _objectName = go.name;
        }

        public float Press()
        {
            _force = 0;
            if (_state == HookState.Drop)
            {
                // For example, holding for 0.5 seconds with _actionTime 1 gives 0.5. Longer holds
                // stay at 1.
                _force = Mathf.Clamp((Time.time - _pressTime) / _actionTime, 0, 1);
            }
            else if (_state == HookState.Pull)
            {
                // In Pull, this is the current distance divided by the starting distance: it
                // begins at 1, and going from 10 to 4 gives 0.4. A zero starting distance gives 0.
                _force = _hookStartPullDist != 0 ? HookDistanceAtCamInV2() / _hookStartPullDist : 0;
            }

            return _force;
        }

        public void Release()
        {
        }

        public void StopPress()
        {
            _pull = false;
        }

        /// <summary>
        /// Returns to None and stops reeling. Attached items stay on the hook.
        /// </summary>
        public void HookDefaulState()
        {
            _state = HookState.None;
            StopPress();
        }

        private enum HookState
        {
            None,
            Drop,
            Pull
        }
    }
}
