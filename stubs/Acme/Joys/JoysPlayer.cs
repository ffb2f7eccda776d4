// Stand-in for the maker's Acme.Joys (an on-screen joystick library; can't be had): the joystick's state.
using UnityEngine;

namespace Acme.Joys
{
	public class JoysPlayer
	{
		public float Sensitivity { get; set; } = 1;

		public Vector2 Move { get; set; }

		public Vector2 Look { get; set; }
	}
}
