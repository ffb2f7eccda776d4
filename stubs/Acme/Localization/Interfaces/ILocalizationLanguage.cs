// Stand-in for the maker's Acme.Localization (a text table library; can't be had): the language switch.
using Acme.Localization.Enums;

namespace Acme.Localization.Interfaces
{
	public interface ILocalizationLanguage
	{
		Language CurrentLanguage { get; set; }
		void NextLanguage();
	}
}
