// Stand-in for the maker's Acme.Gui (a window and panel library; can't be had): the back and open-window signals.
using System;
using Zenject;

namespace Acme.Gui.Signals
{
	public class OnBack : Signal<OnBack>
	{
	}

	public class OpenSignal<T>
	{
		private readonly Action _open;

		public OpenSignal(Action open)
		{
			_open = open;
		}

		public void Fire() => _open();
	}

	public class OpenSignal<T, TParam>
	{
		private readonly Action<TParam> _open;

		public OpenSignal(Action<TParam> open)
		{
			_open = open;
		}

		public void Fire(TParam value) => _open(value);
	}
}
