// Stand-in for the store's in-app billing service: the first commit never calls one (its SDK part is
// missing), so this is the smallest the purchase path needs. It answers unpaid; only a test sets Paid.
// A paid purchase hands out a receipt that the server stand-in checks once. Nothing leaves the process.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class BillingService
	{
		public static bool Paid;
		static readonly HashSet<string> receipts = new HashSet<string>();

		/// <summary>Buys the product: done(paid, receipt); the receipt is null when unpaid.</summary>
		public static void Purchase(string sku, Action<bool, string> done)
		{
			string receipt = Paid ? sku + ":" + Guid.NewGuid().ToString("N") : null;
			if (receipt != null) receipts.Add(receipt);
			done(receipt != null, receipt);
		}

		/// <summary>True once for a receipt this service handed out for the product.</summary>
		public static bool Verify(string sku, string receipt)
		{
			return receipt != null && receipt.StartsWith(sku + ":") && receipts.Remove(receipt);
		}
	}
}
