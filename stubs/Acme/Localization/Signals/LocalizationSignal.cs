// Stand-in for the maker's Acme.Localization (a text table library; can't be had): the language-changed signal.
namespace Acme.Localization.Signals
{
	public static class LocalizationSignal
	{
		public class OnLanguageChanged : Zenject.Signal<OnLanguageChanged>
		{
		}
	}
}
