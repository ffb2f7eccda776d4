using Survival.Views.PrimitiveView.Models;
using Survival.Windows;
using Things.Models;
using Zenject;

namespace Survival.Signals
{
	/// <summary>
	/// True while a window pauses the game.
	/// </summary>
	public class Pause : Signal<bool, Pause>
	{
	}

	public class Swimming : Signal<bool, Swimming>
	{
	}

	public class HideBeltBar : Signal<bool, HideBeltBar>
	{
	}

	public class ScreenStateChange : Signal<ScreenState, ScreenStateChange>
	{
	}

	/// <summary>
	/// Carries the uid of a special item, such as the "Dublon" chest.
	/// </summary>
	public class AddSpecialItem : Signal<string, AddSpecialItem>
	{
	}

	public class RemoveSpecialItem : Signal<string, RemoveSpecialItem>
	{
	}

	public class ScreenMessage : Signal<ItemAdd, ScreenMessage>
	{
	}

	public class BackpackClose : Signal<BackpackClose>
	{
	}

	public class Consume : Signal<Item, Consume>
	{
	}

	/// <summary>
	/// Carries the thing and the amount that went into the inventory.
	/// </summary>
	public class AddItemMessage : Signal<ThingType, int, AddItemMessage>
	{
	}

	public class AddMessage : Signal<string, AddMessage>
	{
	}

	/// <summary>
	/// Carries the name of the tutorial step that was done.
	/// </summary>
	public class TutorialStepDone : Signal<string, TutorialStepDone>
	{
	}

	/// <summary>
	/// Carries the uid of a status.
	/// </summary>
	public class StatusSignal : Signal<string, StatusSignal>
	{
	}

	/// <summary>
	/// Show and Hide tell whether the restore offer of a status is on.
	/// </summary>
	public class StatusSignals
	{
		public readonly StatusSignal Show = new StatusSignal();
		public readonly StatusSignal Hide = new StatusSignal();
	}
}
