// Stand-in for the Java billing plug-in com.brinoza.tools.ItemStore and the app store behind it: billing is supported, products validate,
// purchases end cancelled unless a test marked the product paid, a restore returns only what was bought here. Written from this project's callers.
using System.Collections.Generic;
using UbiBI.PlugIn.Billing;

namespace com.brinoza.tools
{
	// Created by AndroidJavaObject("com.brinoza.tools.ItemStore", activity, callbackObject); answers go to the callback object by UnitySendMessage.
	public class ItemStore
	{
		readonly string callbackObject;

		public ItemStore(object _activity, string _callbackObject) { callbackObject = _callbackObject; }

		void Send(string _method, string _message) { com.unity3d.player.UnityPlayer.UnitySendMessage(callbackObject, _method, _message); }

		public bool checkBillingSupport()
		{
			Send("OnBillingSupported", "true");
			return true;
		}

		public void setPublicKey(string _key) { }

		// "id1;id2;..." -> one OnProductValidated with the id for each
		public void validateProducts(string _productIds)
		{
			foreach (string id in _productIds.Split(';'))
				if (id.Length > 0)
					Send("OnProductValidated", id);
		}

		public bool purchaseItem(string _productId, string _payload)
		{
			if (BillingTestAccess.IsPaid(_productId))
			{
				BillingTestAccess.AddOwned(_productId);
				Send("OnRequestPurchase", "REQUEST_PURCHASE;RESULT_OK;" + _productId);
				Send("OnPurchaseStateChanged", "PURCHASED;" + _productId);
			}
			else
				Send("OnRequestPurchase", "REQUEST_PURCHASE;RESULT_USER_CANCELED;" + _productId);
			return true;
		}

		// one OnRestoreTransactions with the owned ids joined by ';' (empty when nothing was bought)
		public bool restorePurchasedItems()
		{
			Send("OnRestoreTransactions", string.Join(";", BillingTestAccess.Owned()));
			return true;
		}

		public void onDestroy() { }
	}
}

namespace UbiBI.PlugIn.Billing
{
	// The store account behind the billing stand-in: which products a test has paid for and which were bought.
	public static class BillingTestAccess
	{
		static readonly HashSet<string> paid = new HashSet<string>();
		static readonly List<string> owned = new List<string>();

		// Test-only: a later purchase of this product succeeds.
		public static void MarkPaidForTest(string _productId) { lock (paid) paid.Add(_productId); }

		internal static bool IsPaid(string _productId) { lock (paid) return paid.Contains(_productId); }
		internal static void AddOwned(string _productId) { lock (paid) if (!owned.Contains(_productId)) owned.Add(_productId); }
		internal static string[] Owned() { lock (paid) return owned.ToArray(); }
	}
}
