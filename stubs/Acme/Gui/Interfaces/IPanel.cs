// Stand-in for the maker's Acme.Gui (a window and panel library; can't be had): the panel and open interfaces.
using UnityEngine;

namespace Acme.Gui.Interfaces
{
	public interface IPanel
	{
		string Uid { get; }
		void Attach(Transform parent);
		void Detach();
		void Listen();
		void Unlisten();
	}

	public interface IOpen<T>
	{
		void Open(T value);
	}
}
