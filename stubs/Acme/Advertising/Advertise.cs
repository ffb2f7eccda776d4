// Stand-in for the maker's Acme.Advertising (an ad service; not rebuilt): placements and ad calls that log and answer Result.
using System;
using Acme.Advertising.Enums;
using UnityEngine;

namespace Acme.Advertising
{
	public static class Advertise
	{
		public const string GlobalRewarded = "GlobalRewarded";
		public const string Interstitial = "Interstitial";
		public const string MapToNext = "MapToNext";
		public const string RespawnBoxBonus = "RespawnBoxBonus";
	}

	public enum BannerPosition
	{
		Bottom
	}

	public class PaidAdvertise
	{
		public const string OpenContainer = "OpenContainer";

		public static AdvertiseResult Result { get; set; } = AdvertiseResult.Error;

		public void Preload(string placement) => Debug.Log("[Ads] Preload " + placement);

		public AdvertiseResult Show(string placement, Action<AdvertiseResult> onComplete)
		{
			var result = Result;
			Debug.Log("[Ads] Show " + placement + " " + result);
			onComplete?.Invoke(result);
			return result;
		}
	}

	public class RegularAdvertise
	{
		public void Preload(string placement) => Debug.Log("[Ads] Preload " + placement);

		public void Show(string placement, Action<AdvertiseResult> onComplete = null)
		{
			var result = PaidAdvertise.Result;
			Debug.Log("[Ads] Show " + placement + " " + result);
			onComplete?.Invoke(result);
		}
	}

	public class BannerController
	{
		public void Show(BannerPosition position) => Debug.Log("[Ads] Banner " + position);

		public void Hide() => Debug.Log("[Ads] Banner hidden");
	}
}
