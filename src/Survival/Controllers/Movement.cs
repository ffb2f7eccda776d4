using Acme.Joys;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
	/// <summary>
	/// The player: walks and looks with the joysticks, and swims where no piece of the raft is
	/// below. Its controller stops it at the raft's pieces.
	/// </summary>
	[RequireComponent(typeof(CharacterController))]
	public class Movement : MonoBehaviour
	{
		[Inject] private JoysPlayer _joys;
		[Inject] private Swimming _swimming;
		[Inject] private HideBeltBar _hideBeltBar;

		[SerializeField] private Transform _camera;
		[SerializeField] private float _speed = 2;
		[SerializeField] private float _pitch = 30;

		private bool _swim;
		private CharacterController _controller;

		private void Awake()
		{
			_controller = GetComponent<CharacterController>();
		}

		private void Update()
		{
			var look = _joys.Look * _joys.Sensitivity;
			_joys.Look = Vector2.zero;
			transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y + look.x, 0);
			_pitch = Mathf.Clamp(_pitch - look.y, -80, 80);
			_camera.localRotation = Quaternion.Euler(_pitch, 0, 0);

			var move = _joys.Move * (_speed * Time.deltaTime);
			_controller.Move(transform.rotation * new Vector3(move.x, 0, move.y));

			var swim = !Physics.Raycast(transform.position, Vector3.down, out var hit, 3) || hit.collider.CompareTag("Water");
			if (swim != _swim)
			{
				_swim = swim;
				_swimming.Fire(swim);
				_hideBeltBar.Fire(swim);
			}
		}
	}
}
