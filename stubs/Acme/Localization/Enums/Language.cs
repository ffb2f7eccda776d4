// Stand-in for the maker's Acme.Localization (a text table library; can't be had): the languages.
namespace Acme.Localization.Enums
{
	public enum Language
	{
		English,
		Russian
	}
}
