// Stand-in for the maker's Acme.Advertising (an ad service; not rebuilt): the ad-complete signal type.
namespace Acme.Advertising.Signals
{
	public class OnComplete
	{
	}
}
