// Stand-in for the maker's Acme.Advertising (an ad service; not rebuilt): the ad network's answers, in this order.
namespace Acme.Advertising.Enums
{
	public enum AdvertiseResult
	{
		Ok,
		Complete,
		Skip,
		NotReady,
		NotAvailable,
		NotLoaded,
		Error,
		Cancel,
		Edge
	}
}
