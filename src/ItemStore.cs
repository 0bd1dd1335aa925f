using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using ItemStoreInterface;

///	<summary>
///	Item store. Uses the Google Payment System on Android.
/// The product IDs used here will need to be registered on the PlayStore.
/// </summary>
public class ItemStore : MonoBehaviour
{
	#region types

	public delegate void OnPurchaseComplete(string productId, bool valid);

	public delegate void OnRestoreComplete(string[] productIds);

	#endregion

	#region inspector

	public bool ENCRYPTION;
	public bool isOnline;
	public string googleBillingFree;
	public string googleBillingFull;
	public bool enumlateBoughtAll;
	public bool enumlateOffline;

	#endregion

	#region properties

	public bool IsPurchasePossible
	{
		get
		{
			return this.bCanPurchase;
		}
	}

	#endregion

	#region constructor

	/// <summary>
	/// Called by the Unity system if the game object is created. Initializes the store.
	/// </summary>
	protected void Start()
	{
		googleBillingPublicKey = googleBillingFull;
		this.enumlateBoughtAll = false;
		this.enumlateOffline = false;
		StartCoroutine(this.UpdateIsOnline());
		
		this.Init();
	}

	/// <summary>
	/// Initialized the product list and the connection to the store extension.
	/// </summary>
	public void Init()
	{
		if (this.initialized)
		{
			return;
		}
		
		this.initialized = true;
		this.bCanPurchase = false; // assuming that the ItemStore is not always usable
		this.purchaseCallbacks = new Dictionary<string, OnPurchaseComplete>();
		this.purchasedProducts = new Dictionary<string, int>();
		this.storeItems = new Dictionary<string, StoreItemComponent>();

		// add all available IAPs
		for (int i = 0; i < this.AvailableItems.Count; i++)
		{
			StoreItemComponent current = this.AvailableItems[i].GetComponent<StoreItemComponent>();
			if (current != null)
			{
				current.InitForStore();
				this.storeItems.Add(current.ProductId, current);
			}
		}

		// configure the store
		bool isSmcOrGlobal = true;

		if (Application.isEditor)
		{
			Debug.LogWarning("ItemStore: running in Editor, no real payment available");
			this.bCanPurchase = true;
		}
		else
		{
			this.itemStoreConnection = new ItemStoreConnection(this.gameObject.name);
		}
			
		if (isSmcOrGlobal == true)
		{
			// item count greater than 0?
			if (this.storeItems.Count > 0)
			{
				this.itemsToValidate = new Stack<string>();
				foreach (KeyValuePair<string, StoreItemComponent> item in this.storeItems)
				{
					this.itemsToValidate.Push(item.Key);
				}

				// initialize validation
				this.validationSent = false;
			}
		}
		else
		{
			// set them all as validated, but do not use them later on
			foreach (KeyValuePair<string, StoreItemComponent> item in this.storeItems)
			{
				item.Value.Validate();
			}
		}
			
		// load saved list
		this.LoadProductIDs();
	}

	/// <summary>
	/// Reports any restored purchases to the game.
	/// </summary>
	/// <param name="productIds">Restored product IDs.</param>
	public static void ShowResoreResult(string[] productIds)
	{
		for (int i = 0; i < productIds.Length; i++)
		{
			Debug.Log("restored product: " + productIds[i]);
		}
	}

	public void ForceValidation()
	{
		// item count greater than 0?
		if (this.storeItems.Count > 0)
		{
			this.itemsToValidate = new Stack<string>();
			foreach (KeyValuePair<string, StoreItemComponent> item in this.storeItems)
			{
				this.itemsToValidate.Push(item.Key);
			}

			// initialize validation
			this.validationSent = false;
		}
	}

	IEnumerator UpdateIsOnline()
	{
		while (true)
		{
			NetworkReachability status = Application.internetReachability;
			this.isOnline = !this.enumlateOffline && status != NetworkReachability.NotReachable;

					yield return new WaitForSeconds(1f);
		}
	}
	
	#endregion

	#region update

	void Update()
	{
		// one validation request at a time; OnProductValidated allows the next one
		if (!this.validationSent && this.itemsToValidate != null)
		{
			this.validationSent = true;
			string productId = this.itemsToValidate.Pop();
			if (Application.isEditor)
			{
				StartCoroutine(this.DelayedValidation(UnityEngine.Random.Range(1f, 3f), productId));
			}
			else
			{
				this.itemStoreConnection.ValidateProductId(productId);
			}
		}
	}

	void OnDestroy()
	{
		if (this.itemStoreConnection != null)
		{
			this.itemStoreConnection.Destroy();
			this.itemStoreConnection = null;
		}
	}

	#endregion

	#region public

	/// <summary>
	/// Gets a value indicating whether items are validating.
	/// </summary>
	/// <value><c>true</c> if items validating; otherwise, <c>false</c>.</value>
	public bool IsValidatingItems
	{
		get
		{
			return this.validationSent || this.itemsToValidate != null;
		}
	}

	/// <summary>
	/// Gets a value indicating whether there have been any purchases.
	/// </summary>
	/// <value><c>true</c> if transactions have been purchased; otherwise, <c>false</c>.</value>
	public bool HasPurchasedItems
	{
		get
		{
			return this.purchasedProducts.Count > 0;
		}
	}

	/// <summary>
	/// Sends a new request to restore old transaction, 
	/// so that all unpackaged, already paid for, content can be downloaded again.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void RestoreTransactions(OnRestoreComplete callback)
	{
		this.onRestoreComplete = callback;

		if (Application.isEditor)
		{
			StartCoroutine(this.DelayedRestore(UnityEngine.Random.Range(1f, 3f)));
		}
		else
		{
			this.itemStoreConnection.SetPublicKey(this.googleBillingPublicKey);
			this.itemStoreConnection.RestoreTransactions();
		}
	}

	/// <summary>
	/// Purchase an in app purchasement.
	/// </summary>
	/// <returns>Success.</returns>
	/// <param name="productId">Product identifier.</param>
	/// <param name="callback">Feedback for success or failure.</param>
	public bool PurchaseItem(string productId, OnPurchaseComplete callback)
	{
		// add a new callback event
		// if event for that product id already exists, skip this operation
		if (this.purchaseCallbacks.ContainsKey(productId))
		{
			// avoid double purchasing, which may happens if the user clicks multiple times while the platform interface is opening
			return false;
		}

		this.purchaseCallbacks.Add(productId, callback);

		if (Application.isEditor)
		{
			StartCoroutine(this.DelayedPurchase(UnityEngine.Random.Range(1f, 3f), productId));
		}
		else
		{
			this.itemStoreConnection.SetPublicKey(this.googleBillingPublicKey);
			this.itemStoreConnection.PurchaseItem(productId);
		}

		return true;
	}

	/// <summary>
	/// Gets all available products.
	/// </summary>
	/// <returns>The available products.</returns>
	public IList<StoreItemComponent> GetAvailableProducts()
	{
		List<StoreItemComponent> products = new List<StoreItemComponent>();

		foreach (KeyValuePair<string, StoreItemComponent> item in this.storeItems)
		{
			// all validated products will be added
			if (item.Value.IsValid)
			{
				products.Add(item.Value);
			}
		}

		return products;
	}

	/// <summary>
	/// Gets all available products, without webservice validation
	/// </summary>
	/// <returns>The available products.</returns>
	public IList<StoreItemComponent> GetAvailableProductsWithoutValidation()
	{
		if (this.storeItems == null)
		{
			Debug.LogError ("GetAvailableProductsWithoutValidation ERROR: store not initialized yet!");
			return new List<StoreItemComponent> ();
		}

		List<StoreItemComponent> products = new List<StoreItemComponent>();
		
		foreach (KeyValuePair<string, StoreItemComponent> item in this.storeItems)
		{
			// all products will be added
			products.Add(item.Value);
		}
		
		return products;
	}

	/// <summary>
	/// Finds a product by its id.
	/// </summary>
	/// <returns>The product.</returns>
	/// <param name="productId">Product identifier.</param>
	public StoreItemComponent FindProduct(string productId)
	{
		StoreItemComponent item = null;
		if (this.storeItems.TryGetValue(productId, out item))
		{
			return item;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Gets the amount of purchases of a consumable in app purchasement.
	/// </summary>
	/// <returns>The product amount.</returns>
	/// <param name="productId">Product identifier.</param>
	public int GetProductAmount(string productId)
	{
		int result = 0;
		if (this.purchasedProducts.TryGetValue(productId, out result))
		{
			return result;
		}

		return 0;
	}

	/// <summary>
	/// Called if a consumable has been consumed by the user.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public void OnReduceItemAmount(string productId, int difference)
	{
		if (difference >= 0)
		{
			return;
		}

		this.ChangeProductAmount(productId, difference);
		this.SaveProductChange();
	}

	#endregion

	#region events

	/// <summary>
	/// Gets a value indicating whether the user can purchase.
	/// This is used as the callback function which will be called by ItemStore.jar on Android, if the inapp billing service can be used.
	/// </summary>
	/// <param name="message">Message.</param>
	private void OnBillingSupported(string message)
	{
		Debug.Log("OnBillingSupported: " + message);
		if ("true" == message)
		{
			this.bCanPurchase = true;
			Debug.Log("... billing is possible");
		}
		else
		{
			Debug.Log("... billing is NOT possible");
		}
	}

	/// <summary>
	/// Called if the purchasement state changed (usually directly after the purchase request).
	/// This is used as the callback function which will be called by ItemStore.jar on Android, which notfies about the billing status.
	/// </summary>
	/// <param name="message">Message.</param>
	private void OnPurchaseStateChanged(string message)
	{
		Debug.Log("OnPurchaseStateChanged: " + message);

		// the message contains of a full state string, plus the product id of the item
		string[] answerModules = message.Split(MESSAGE_SEPARATOR);
		
		// convert context from string to StoreItemComponent
		string productId = answerModules[1];
		StoreItemComponent item = null;
		if (this.storeItems.TryGetValue(productId, out item) == false)
		{
			// this should only happen for restore purchasements that are not implemented in our games (e.g. Standard Minigame)
			if (productId == "invalidSKU")
			{
				Debug.LogWarning("product id = invalidSKU");
			}
			else
			{
				Debug.LogError("product id does not exist in storeItems list:" + productId);
				this.purchaseCallbacks.Remove(productId);
			}
			return;
		}

		// get callback method for purchasement complete
		OnPurchaseComplete callback = null;
		if (this.purchaseCallbacks.TryGetValue(productId, out callback) == false)
		{
			// this should only happen for restore purchasements, where no callback is needed
			Debug.Log("callback does not exist in purchaseCallbacks list for productId:" + productId);
		}

		// do we have a full response or failure?
		bool success = answerModules[0] == "PURCHASED";
		if (success)
		{
			Debug.Log("purchasement successful: " + productId);

			// if there is no purchase callback, it means, that this is a result of restore purchasements
			if (callback != null)
			{
				UnityEngine.Debug.Log ("purchase SUCCESS: " + productId);

				// save the purchasement
				this.ChangeProductAmount(productId, 1);
				this.SaveProductChange();

				// remove callback after successfull purchasement
				callback(productId, true);
				this.purchaseCallbacks.Remove(productId);

				// track item purchase
				this.TrackItemPurchasement(productId);
			}
			else
			{
				Debug.Log("successful restore recognized: " + productId);
				this.OnRestoreTransactions(productId);
			}
		}
		else
		{
			Debug.Log("purchasement not successful: " + productId);

			if (callback != null)
			{
				callback(productId, false);

				// remove callback after cancelled purchasement
				this.purchaseCallbacks.Remove(productId);
			}
		}
	}

	/// <summary>
	/// Called if a request to purchase an item failed.
	/// This is used as the callback function which will be called by ItemStore.jar on Android, which notfies about the billing result.
	/// </summary>
	/// <param name="message">Message.</param>
	private void OnRequestPurchase(string message)
	{
		Debug.Log("OnRequestPurchase: " + message);

		try
		{
			string[] answerModules = message.Split(MESSAGE_SEPARATOR);

			string resultCode = answerModules[1];
			string productId = answerModules[2];
			string nextMessage = new string(MESSAGE_SEPARATOR);

			switch (resultCode)
			{
			case "RESULT_USER_CANCELED":
				{
					Debug.Log("user canceled purchasement for productId: " + productId);
					this.OnPurchaseStateChanged("CANCELED" + nextMessage + productId);
				}
				break;
			
			case "RESULT_OK":
				{
					Debug.Log("user purchased productId successfully: " + productId);
				}
				break;

			case "RESULT_DEVELOPER_ERROR":
				{
					Debug.LogError("RESULT_DEVELOPER_ERROR was returned from billing system for product: " + productId);
					this.OnPurchaseStateChanged("CANCELED" + nextMessage + productId);
				}
				break;

			default:
				{
					Debug.LogWarning("unhandled message in OnRequestPurchase: " + resultCode + " NOTE: the callback will be removed! (this should not happen if the response was successful)");

					// an unknown answer will result in a cancellation! just to be sure...
					this.purchaseCallbacks.Remove(productId);
				}
				break;
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Error in ItemStore.OnRequestPurcahses: " + e);
		}
	}

	/// <summary>
	/// Used as the callback function which will be called by ItemStore.jar on Android, which notfies about the billing result.
	/// Called for every item that has been restored.
	/// </summary>
	/// <param name="message">Message.</param>
	private void OnRestoreTransactions(string message)
	{
		Debug.Log("OnRestoreTransactions: " + message);

		// split up the message
		// on Android, every message includes many delimited modules, which contain the received data
		string[] restoredIds = message.Split(MESSAGE_SEPARATOR);

		for (int i = 0; i < restoredIds.Length; i++)
		{
			this.ChangeProductAmount(restoredIds[i], 1);
		}

		this.SaveProductChange();

		// send feedback, if the restore is completed
		if (this.onRestoreComplete != null)
		{
			this.onRestoreComplete(restoredIds);
		}
	}

	/// <summary>
	/// Raises the product validated event.
	/// This is used as the callback function which will be called by the Java plugin on Android, if the response has been received.
	/// </summary>
	/// <param name="message">Message.</param>
	private void OnProductValidated(string message)
	{
		Debug.Log("OnProductValidated: " + message);

		// do we have a validation response?
		if (!string.IsNullOrEmpty(message))
		{
			// convert the context string to its item component
			string productId = null;
			string[] productModule = message.Split(MESSAGE_SEPARATOR);

			// first part - product ID
			productId = productModule[0];

			// validate the product component
			StoreItemComponent item = null;
			if (productId != null && this.storeItems.TryGetValue(productId, out item))
			{
				item.Validate();
			}
		}
		
		// allow the next validation request
		if (this.validationSent)
		{
			this.validationSent = false;
			
			if (this.itemsToValidate != null && this.itemsToValidate.Count == 0)
			{
				// obviously, we can close the request
				this.itemsToValidate = null;
			}
		}
	}

	#endregion

	#region methods

	private void ChangeProductAmount(string productId, int difference)
	{
		StoreItemComponent component = null;
		if (this.storeItems.TryGetValue(productId, out component) == false)
		{
			// unknown product
			return;
		}

		if (component.Consumable)
		{
			int result = 0;
			if (this.purchasedProducts.TryGetValue(productId, out result) == false)
			{
				if (difference > 0)
				{
					this.purchasedProducts.Add(productId, difference);
				}
			}
			else
			{
				// add difference
				result += difference;
				if (result <= 0)
				{
					this.purchasedProducts.Remove(productId);
				}
				else
				{
					this.purchasedProducts[productId] = result;
				}
			}
		}
		else
		{
			// non-consumables are handled separately
			if(difference > 0 && !this.purchasedProducts.ContainsKey(productId))
				this.purchasedProducts.Add(productId, 1);
		}
	}

	/// <summary>
	/// Checks that the purchased product is known.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	private void TrackItemPurchasement(string productId)
	{
		// get store item component
		StoreItemComponent item = null;
		if (this.storeItems.TryGetValue(productId, out item) == false)
		{
			UnityEngine.Debug.LogError("purchased productId not found!");
			return;
		}

	}

	#region save and load

	/// <summary>
	/// Load ids of all owned in app purchasements from the player prefs.
	/// </summary>
	private void LoadProductIDs()
	{
		// check if anything has been saved earlier
		if (PlayerPrefs.HasKey(ITEMSTORE_SAVE) && PlayerPrefs.HasKey(ITEMSTORE_KEY))
		{
			Debug.Log("loading saved products...");

			// load and decrypt the player prefs
			string loadedValue;

			if(ENCRYPTION)
			{
				string key = PlayerPrefs.GetString(ITEMSTORE_KEY);
				string encryptedSaveValue = PlayerPrefs.GetString(ITEMSTORE_SAVE);
				loadedValue = DecryptString(encryptedSaveValue, key);
			}
			else
			{
				loadedValue = PlayerPrefs.GetString(ITEMSTORE_SAVE);
			}

			Debug.Log ("saved value: " + loadedValue);

			// split the load savings into its pieces
			// in these pieces we will find:
			// [item id];[amount]
			string[] savingPieces = loadedValue.Split(new[] { ';' });

			for (int i = 0, length = savingPieces.Length / 2; i < length; i++)
			{
				string productId = savingPieces[i*2];
				int amount = int.Parse(savingPieces[i*2+1]);

				this.purchasedProducts.Add(productId, amount);

				Debug.Log("Purchased: '" + productId + "' Amount: " + amount);
			}
		}
		else
		{
			// no savings found
			Debug.Log("no saved purchased products found in player prefs");
		}
	}

	/// <summary>
	/// Save ids of all owned in app purchasements to the player prefs.
	/// </summary>
	private void SaveProductChange()
	{
				// if there is no encryption key yet, generate one

				if(!PlayerPrefs.HasKey(ITEMSTORE_KEY))
				{
						
						string key = RandomString(ITEMSTORE_KEY_LENGTH);
						PlayerPrefs.SetString(ITEMSTORE_KEY, key);
				}


		// setup string builder for saving the saving
		StringBuilder builder = new StringBuilder();
			
		// get the content of the dictionary into the string builder
		foreach (KeyValuePair<string, int> item in this.purchasedProducts)
		{
			// [item id 1];[amount1];[item id 2];[amount2]; ... and so on
			builder.Append(item.Key);
			builder.Append(";");
			builder.Append(item.Value.ToString());
			builder.Append(";");
		}

		if (this.ENCRYPTION == true)
		{
			// encrypt the string builder content and save it securely locally
			string key = PlayerPrefs.GetString(ITEMSTORE_KEY);
			string encryptedSaveValue = this.EncryptString(builder.ToString(), key);
			PlayerPrefs.SetString(ITEMSTORE_SAVE, encryptedSaveValue);
		}
		else
		{
			PlayerPrefs.SetString(ITEMSTORE_SAVE, builder.ToString());
		}
	}

	#endregion

	#endregion

	#region validation iEnumerators

	/// <summary>
	/// Delayed complete validation.
	/// </summary>
	/// <returns>The validation.</returns>
	/// <param name="seconds">Seconds.</param>
	/// <param name="productId">Context.</param>
	private IEnumerator DelayedValidation(float seconds, string productId)
	{
		Debug.Log("DelayedValidation: " + seconds.ToString() + " for " + productId);
		yield return new WaitForSeconds(seconds);
		this.OnProductValidated(productId);
	}

	/// <summary>
	/// Delayed complete purchasement.
	/// </summary>
	/// <returns>The purchase.</returns>
	/// <param name="seconds">Seconds.</param>
	/// <param name="productId">Context.</param>
	private IEnumerator DelayedPurchase(float seconds, string productId)
	{
		Debug.Log("DelayedPurchase: " + seconds.ToString() + " for " + productId);
		yield return new WaitForSeconds(seconds);
		this.OnPurchaseStateChanged("PURCHASED;" + productId);
	}

	/// <summary>
	/// Delayed complete restore.
	/// </summary>
	/// <returns>The restore.</returns>
	/// <param name="seconds">Seconds.</param>
	private IEnumerator DelayedRestore(float seconds)
	{
		Debug.Log("DelayedRestore: " + seconds.ToString());
		yield return new WaitForSeconds(seconds);


		IList<StoreItemComponent> items = this.GetAvailableProductsWithoutValidation();

		for (int i = 0; i < items.Count; i++)
		{
			this.OnRestoreTransactions(items[i].ProductId);
		}
	}

	#endregion

	#region secure saving

	#region members

	private static char[] MESSAGE_SEPARATOR = new char[] { ';' };

	private bool bCanPurchase = false;

	public	List<GameObject> AvailableItems;
	private Dictionary<string, StoreItemComponent> storeItems;

	private Stack<string> itemsToValidate;
	private bool validationSent = false;

	private Dictionary<string, OnPurchaseComplete> purchaseCallbacks;

	private OnRestoreComplete onRestoreComplete;

	private Dictionary<string, int> purchasedProducts;

	private bool initialized;

	private ItemStoreConnection itemStoreConnection;
	
	private static string ITEMSTORE_SAVE = "ItemStore";
	private static string ITEMSTORE_KEY = "ItemStoreKey";
	private static int ITEMSTORE_KEY_LENGTH = 32;


	private string googleBillingPublicKey;

	private static string ASCIIList = "abcdefghijklmnopqrstuvwxyz01234567890";


	#endregion

	#region methods

	#region private static
	
	private static string RandomString(long Length)
	{
		RandomNumberGenerator random = RandomNumberGenerator.Create();
		StringBuilder builder = new StringBuilder();
		byte[] buffer = new byte[4];
		
		for(long i = 0; i < Length; i++)
		{
			random.GetBytes(buffer);
			builder.Append (ASCIIList[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)(ASCIIList.Length-1))]);
		}
		
		return builder.ToString();
	}
	
	#endregion
	
	#region public

	private string EncryptString(string ClearText, string strKey)
	{

		Debug.Log ("Encrypting string: " + ClearText);


		byte[] clearTextBytes = UTF8Encoding.UTF8.GetBytes(ClearText);
		SymmetricAlgorithm rijn = Aes.Create();
		
		MemoryStream ms = new MemoryStream();
		
		byte[] key = Encoding.ASCII.GetBytes("ryojvlzmdalyglrj");
		byte[] IV = Encoding.ASCII.GetBytes(strKey);

		Debug.Log ("rijn: " + rijn);
		
		ICryptoTransform encryptor = rijn.CreateEncryptor((byte[])IV.Clone(), key);
		CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
		cs.Write(clearTextBytes, 0, clearTextBytes.Length);
		cs.Close();

		return Convert.ToBase64String(ms.ToArray());
	}
	
	private string DecryptString(string EncryptedText, string strKey)
	{
		byte[] encryptedBytes = Convert.FromBase64String(EncryptedText);
		MemoryStream ms = new MemoryStream();
		SymmetricAlgorithm rijn = Aes.Create();
		
		byte[] key = Encoding.ASCII.GetBytes("ryojvlzmdalyglrj");
		byte[] IV = Encoding.ASCII.GetBytes(strKey);
		
		ICryptoTransform decryptor = rijn.CreateDecryptor((byte[])IV.Clone(), key);
		CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Write);
		cs.Write(encryptedBytes, 0, encryptedBytes.Length);
		cs.Close();
		
		return UTF8Encoding.UTF8.GetString(ms.ToArray());
	}

	#endregion
	
	#endregion

	#endregion
}
