// Stand-in for Zenject (the DI framework, not served): old-style class signals with Listen, Unlisten and Fire.
using System;
using System.Collections.Generic;

namespace Zenject
{
	public abstract class Signal<TDerived>
	{
		private readonly List<Action> _listeners = new List<Action>();

		public void Listen(Action listener) => _listeners.Add(listener);

		public void Unlisten(Action listener) => _listeners.Remove(listener);

		public void Fire()
		{
			foreach (var listener in _listeners.ToArray())
			{
				listener();
			}
		}
	}

	public abstract class Signal<TParam1, TDerived>
	{
		private readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();

		public void Listen(Action<TParam1> listener) => _listeners.Add(listener);

		public void Unlisten(Action<TParam1> listener) => _listeners.Remove(listener);

		public void Fire(TParam1 p1)
		{
			foreach (var listener in _listeners.ToArray())
			{
				listener(p1);
			}
		}
	}

	/// <summary>
	/// No Unlisten here, unlike Zenject's two-parameter Signal, which has one.
	/// </summary>
	public abstract class Signal<TParam1, TParam2, TDerived>
	{
		private readonly List<Action<TParam1, TParam2>> _listeners = new List<Action<TParam1, TParam2>>();

		public void Listen(Action<TParam1, TParam2> listener) => _listeners.Add(listener);

		public void Fire(TParam1 p1, TParam2 p2)
		{
			foreach (var listener in _listeners.ToArray())
			{
				listener(p1, p2);
			}
		}
	}
}
