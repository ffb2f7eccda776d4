/*
 * Runs a two-step tutorial that is checked every frame. First the camera yaw must turn more than
 * 30 degrees from where the step began; then the player must move more than 2 units from where it
 * began. Begin records that yaw and position. Tick fires TutorialStepDone, advances the step, and
 * raises OnDoneTutorial after the last one. _step is -1 before any start and equals the step count
 * once the tutorial is done.
 */
using System;
using UnityEngine;
using Survival.Signals;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Controllers
{
	/// <summary>
	/// The tutorial's steps: "Look" is done when the player has turned the camera, "Move" when the
	/// player has walked away. It begins by itself unless the player has done it.
	/// </summary>
	public class TutorialManager : ITickable, IInitializable
	{
		private static readonly string[] Steps = { "Look", "Move" };

		private readonly TutorialStepDone _stepDone;
		private readonly PlayerManager _playerManager;
		private int _step = -1;
		private float _yaw;
		private Vector3 _position;

		public event Action OnDoneTutorial;

		public TutorialManager(TutorialStepDone stepDone, PlayerManager playerManager)
		{
			_stepDone = stepDone;
			_playerManager = playerManager;
		}

		private static Transform Player => Object.FindObjectOfType<Movement>().transform;

		public void Start()
		{
			_step = 0;
			Begin();
		}

		public void Load()
		{
			if (_playerManager.GetPlayerJson().IsDoneTutorial)
			{
				_step = Steps.Length;
			}
			else
			{
				Start();
			}
		}

		public void Initialize()
		{
			// Initialize starts the tutorial only when Load has not already set a step.
			if (_step < 0)
			{
				Start();
			}
		}

		public void Tick()
		{
			if (_step < 0 || _step >= Steps.Length || !IsDone(Steps[_step]))
			{
				return;
			}

			D.Log("Tutorial step done:", Steps[_step]);
			_stepDone.Fire(Steps[_step]);
			_step++;
			// Begin also runs after the last step, so a main camera and a Movement must still
			// exist in the scene then.
			Begin();
			if (_step == Steps.Length)
			{
				OnDoneTutorial?.Invoke();
			}
		}

		private void Begin()
		{
			_yaw = Camera.main.transform.eulerAngles.y;
			_position = Player.position;
		}

		private bool IsDone(string step)
		{
			return step == "Look"
				? Mathf.Abs(Mathf.DeltaAngle(_yaw, Camera.main.transform.eulerAngles.y)) > 30
				: Vector3.Distance(_position, Player.position) > 2;
		}
	}
}
