// Stand-in for an app store's in-app billing (no caller in the original scripts; written for
// src/PurchaseManager.cs, its only caller). It answers unpaid, always and at once: no price is
// known, a purchase does not go through, a restore finds nothing. No setting changes that.
using System;
using UnityEngine;

namespace Billing
{
	public static class Store
	{
		/// <summary>The product's price in the store's currency, or null when none is known.</summary>
		public static string GetLocalizedPrice(string productId)
		{
			return null;
		}

		/// <summary>Answers whether the purchase went through and, if not, why.</summary>
		public static void Purchase(string productId, Action<bool, string> onResult)
		{
			Debug.Log("[store] purchase of " + productId + " requested");
			onResult(false, "no payment is taken here");
		}

		/// <summary>Answers the IDs of the products owned.</summary>
		public static void Restore(Action<string[]> onResult)
		{
			Debug.Log("[store] restore requested");
			onResult(new string[0]);
		}
	}
}
