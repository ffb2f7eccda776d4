/*
 * An action with an icon and a priority, whose availability depends on the screen state.
 */
using Survival.Windows;

namespace Survival
{
	public interface IActivity
	{
		string Icon { get; }
		int Priority { get; }
        
		bool IsActual(ScreenState state);
		void Act();
	}
}
