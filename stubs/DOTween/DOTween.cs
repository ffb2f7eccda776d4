// Stand-in for DOTween (DG.Tweening): DelayedCall and DOLocalMove, advanced on the frame loop by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public class Tween
	{
		internal Func<float, bool> step; // gets the seconds since the start; true when finished
		internal float start = Time.time;
		internal bool active = true;
	}

	public class Tweener : Tween { }

	class DOTweenRunner : MonoBehaviour
	{
		static readonly List<Tween> _tweens = new();
		static DOTweenRunner _runner;

		internal static T Add<T>(T tween) where T : Tween
		{
			if (!_runner)
			{
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				_runner = go.AddComponent<DOTweenRunner>();
			}
			_tweens.Add(tween);
			return tween;
		}

		void Update()
		{
			foreach (var t in _tweens.ToArray())
			{
				var done = true;
				try { done = !t.active || t.step(Time.time - t.start); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
				if (done) { t.active = false; _tweens.Remove(t); }
			}
		}
	}

	public static class DOVirtual
	{
		/// <summary>
		/// ignoreTimeScale is ignored; in DOTween, true runs the delay on unscaled time.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
			DOTweenRunner.Add(new Tween { step = e => { if (e < delay) return false; callback(); return true; } });
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// Moves linearly and ignores snapping; DOTween defaults to OutQuad easing, and snapping
		/// rounds to whole numbers.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			var from = target.localPosition;
			return DOTweenRunner.Add(new Tweener
			{
				step = e =>
				{
					if (!target) return true;
					var k = duration > 0 ? e / duration : 1;
					target.localPosition = k >= 1 ? endValue : Vector3.Lerp(from, endValue, k);
					return k >= 1;
				}
			});
		}
	}
}
