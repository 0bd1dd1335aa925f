using UnityEngine;
using System;
using System.Text;

namespace ItemStoreInterface
{
	public class ItemStoreConnection
	{
		private AndroidJavaObject itemStoreInterface;
		
		/// <summary>
		/// An empty callbackObject is only logged; construction still goes on with it.
		/// </summary>
		public ItemStoreConnection(string callbackObject)
		{
			if (string.IsNullOrEmpty(callbackObject))
			{
				Debug.LogError("ItemStore: ItemStoreConnection callbackObject is null or empty");
			}
			
			Debug.Log("ItemStore: Android specific initialization");
			
			using (AndroidJavaClass appUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				Debug.Log("ItemStore: Created AndroidJavaClass");

				using (AndroidJavaObject activity = appUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					Debug.Log("ItemStore: Created AndroidJavaObject");
					Debug.Log("creating google itemstore... (if you are now getting a crash like 'accessed stale weak global reference', you have set the wrong define in the smcs, or the required store lib is missing)");
					this.itemStoreInterface = new AndroidJavaObject("com.brinoza.tools.ItemStore", activity, callbackObject);
				}
			}
			
			if (this.itemStoreInterface != null)
			{
				Debug.Log("ItemStore: interface created, check for billing support");
				// The returned flag is not used here.
				this.itemStoreInterface.Call<bool>("checkBillingSupport");
			}
			else
			{
				Debug.Log("ItemStore: failed to create interface");
			}
		}
		
		/// <summary>
		/// After Destroy the reference is null, and the other methods do not check it, so they
		/// throw NullReferenceException. A second Destroy does nothing.
		/// </summary>
		public void Destroy()
		{
			if (this.itemStoreInterface != null)
			{
				this.itemStoreInterface.Call("onDestroy");
				this.itemStoreInterface = null;
			}
		}
		
		#region methods
		
		/// <summary>
		/// Sends the request to restore purchased transactions.
		/// </summary>
		public void RestoreTransactions()
		{
			this.itemStoreInterface.Call<bool>("restorePurchasedItems");
		}
		
		/// <summary>
		/// Validates the given product id.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void ValidateProductId(string productId)
		{
			this.itemStoreInterface.Call("validateProducts", productId);
		}
		
		/// <summary>
		/// Validates the product ids.
		/// </summary>
		/// <param name="productIds">Array of product ids.</param>
		public void ValidateProductIds(string[] productIds)
		{
			// Ids are sent as one ';'-joined string, e.g. {"a","b"} gives "a;b". An empty array
			// throws at productIds[0].
			StringBuilder builder = new StringBuilder();
			
			builder.Append(productIds[0]);
			
			for (int i = 1; i < productIds.Length; i++)
			{
				builder.Append(";");
				builder.Append(productIds[i]);
			}

			this.itemStoreInterface.Call("validateProducts", builder.ToString());
		}
		
		/// <summary>
		/// Attempts to purchase the item, with the given product id.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void PurchaseItem(string productId)
		{
			// The second argument is always an empty string.
			this.itemStoreInterface.Call<bool>("purchaseItem", productId, string.Empty);
		}
		
		/// <summary>
		/// Sets the public key for connecting to the Google Play Store billing system.
		/// </summary>
		public void SetPublicKey(string key)
		{
			this.itemStoreInterface.Call("setPublicKey", key);
		}
		#endregion
	}
}
