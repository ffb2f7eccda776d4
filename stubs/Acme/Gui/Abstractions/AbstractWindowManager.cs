// Stand-in for the maker's Acme.Gui (a window and panel library; can't be had): the window view and manager bases.
using System;
using UnityEngine;

namespace Acme.Gui.Abstractions
{
	public abstract class AbstractWindowView : MonoBehaviour
	{
	}

	public abstract class AbstractWindowManager
	{
		private readonly AbstractWindowView _view;

		protected AbstractWindowManager(AbstractWindowView view)
		{
			_view = view;
		}

		public virtual void Show()
		{
			_view.gameObject.SetActive(true);
			Listen();
		}

		public virtual void Listen()
		{
		}

		public virtual void Unlisten()
		{
		}

		public void Hide(Action onHidden = null)
		{
			Unlisten();
			_view.gameObject.SetActive(false);
			onHidden?.Invoke();
		}
	}
}
