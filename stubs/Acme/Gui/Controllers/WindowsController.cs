// Stand-in for the maker's Acme.Gui (a window and panel library; can't be had): the stack of open windows.
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Zenject;

namespace Acme.Gui.Controllers
{
	public class WindowsController
	{
		private readonly DiContainer _container;
		private readonly List<AbstractWindowManager> _stack = new List<AbstractWindowManager>();

		public WindowsController(DiContainer container, OnBack onBack)
		{
			_container = container;
			onBack.Listen(Back);
		}

		private AbstractWindowManager Current => _stack.Count > 0 ? _stack[_stack.Count - 1] : null;

		public OpenSignal<T> Window<T>() where T : AbstractWindowManager
		{
			return new OpenSignal<T>(() => Open<T>(null));
		}

		public OpenSignal<T, TParam> Window<T, TParam>() where T : AbstractWindowManager, IOpen<TParam>
		{
			return new OpenSignal<T, TParam>(value => Open<T>(window => window.Open(value)));
		}

		private void Open<T>(Action<T> prepare) where T : AbstractWindowManager
		{
			Current?.Hide();
			var window = _container.Resolve<T>();
			_stack.Add(window);
			prepare?.Invoke(window);
			window.Show();
		}

		private void Back()
		{
			var top = Current;
			if (top == null)
			{
				return;
			}
			_stack.RemoveAt(_stack.Count - 1);
			var under = Current;
			top.Hide(() => under?.Show());
		}
	}
}
