/*
 * Shows a scrollable list of purchasable animals and connects it to an ItemStore billing
 * component. Start builds one StoreItemInfo per product and lays the rows out; Update polls the
 * store until the products are validated and syncs ownership with ParkManager. Draw renders each
 * row, and a buy click requests focus; OnGetFocus then starts the purchase, and OnPurchaseComplete
 * and OnRestoreComplete record the results. Purchases that arrive before the savegame is loaded go
 * into PlayerPrefs under "PurchasedInApps" instead of ParkManager. Static members reach the single
 * instance set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Display data and state of one row: validated means the store has confirmed the product, and
/// buyActive means a purchase is pending.
/// </summary>
public class StoreItemInfo
{
	public Texture2D icon;
	public string locaTitle;
	public string locaDesc;
	public string locaPrice;
	public AnimalType animal;
	public string productID;
	public bool bought;
	public bool buyActive;
	public Rect rect;
	public bool validated;
}

public class Store : IScrollableWindow
{
	public GUIStyle styleGroup;
	public GUIStyle styleFrame;
	public GUIStyle styleIcon;
	public GUIStyle styleBought;
	public GUIStyle styleButton;
	public GUIStyle styleButtonInactive;
	public GUIStyle styleOffline;
	
	
	static private List<StoreItemInfo> items;
	
	static public int numItemsAvailable { get; protected set; }
	
	static public bool fullVersion { get; protected set; }
	
	static public ItemStore store { get; protected set; }
	static public int buysActive { get; protected set; }
	
	static Store instance;
	
	int selected;
	
	Rect rectIcon;
	Rect rectFrame;
	Rect rectBought;
	Rect rectButton;
	
	float busyCounter;
	public float busySpeed = 1.5f;
	
	/// <summary>
	/// Animation frames for the busy dots; Update picks the current index.
	/// </summary>
	static string[] busyStrings = new string[4];
	
	static bool allItemsValidated;
	static int busyIndex;
	
	static bool restoreActive;
	
	void Start()
	{
		instance = this;
		// Because fullVersion is true after Start, Draw shows the bought marker on every row.
		fullVersion = true;
		
		busyStrings[0] = string.Empty;
		busyStrings[1] = ".";
		busyStrings[2] = ". .";
		busyStrings[3] = ". . .";
		
		rectFrame = new Rect(styleFrame.margin.left, styleFrame.margin.top,
				styleFrame.fixedWidth, styleFrame.fixedHeight);
		rectIcon = new Rect(styleIcon.margin.left, styleIcon.margin.top,
				styleIcon.fixedWidth, styleIcon.fixedHeight);
		rectBought = new Rect(styleBought.margin.left, styleBought.margin.top,
				styleBought.fixedWidth, styleBought.fixedHeight);
		rectButton = new Rect(styleButton.margin.left, styleButton.margin.top,
				styleButton.fixedWidth, styleButton.fixedHeight);
		
		store = (ItemStore)GetComponent(typeof(ItemStore));
		
		IList<StoreItemComponent> products = store.GetAvailableProductsWithoutValidation();
		
		items = new List<StoreItemInfo>(products.Count);
		
		// Centres the rows horizontally.
		float posX =  (GuiScaling.scaledWidth - instance.styleGroup.fixedWidth) * 0.5f;
		
		StoreItemInfo info;
		foreach(StoreItemComponent component in products)
		{
			StoreItemEx p = (StoreItemEx)component;
			info= new StoreItemInfo();
			
			info.locaTitle = LocaManager.GetString(p.NameLocaId);
			info.locaDesc = LocaManager.GetString(p.DescriptionLocaId);
			info.locaPrice = LocaManager.GetString(p.priceLocaId);
			info.icon = p.Icon;
			info.animal =  p.animalType;
			info.validated = false;
			info.bought = ParkManager.IsAnimalAvailable(info.animal);
			info.productID = p.ProductId;
			
			// Rows stack with y = margin.top + index·(height + margin.bottom). With top 10, height
			// 100 and bottom 20, index 2 lands at 250.
			info.rect = new Rect(posX, instance.styleGroup.margin.top + items.Count * (instance.styleGroup.fixedHeight + instance.styleGroup.margin.bottom), instance.styleGroup.fixedWidth, instance.styleGroup.fixedHeight);
			
			items.Add(info);
		}
		
		// Makes the group tall enough for the last row plus its bottom margin; this needs at least
		// one product.
		instance.rectGroup = new Rect(0, 0, GuiScaling.scaledWidth,
				items[items.Count - 1].rect.y + instance.styleGroup.fixedHeight + instance.styleGroup.margin.bottom);
		
		allItemsValidated = false;
		numItemsAvailable = 0;
	}
	
	protected override void Update()
	{
		base.Update();
		
		// busyCounter runs from 0 to 4 at busySpeed per second and wraps, and truncation gives an
		// index of 0..3. At the default speed of 1.5, one cycle takes about 2.7 s.
		busyCounter += busySpeed * Time.deltaTime;
		
		if(busyCounter >= busyStrings.Length)
			busyCounter = 0;
		
		busyIndex = (int)instance.busyCounter;
		
		if(!allItemsValidated)
		{
			IList<StoreItemComponent> products = store.GetAvailableProducts();
			
			// The flag is cleared whenever an unvalidated item is scanned past a non-matching
			// product or finds its product invalid, so polling repeats on later frames until a
			// pass leaves the flag true.
			allItemsValidated = (products.Count == items.Count);
			
			for(int i = 0; i < items.Count; i++)
			{
				if(!items[i].validated)
				{
					for(int j = 0; j < products.Count; j++)
					{
						if(((StoreItemEx)products[j]).animalType == items[i].animal)
						{
							if(products[j].IsValid)
							{
								// The owned amount decides whether the row is bought and whether
								// the animal is added to or removed from the park.
								int amount = store.GetProductAmount(products[j].ProductId);
								
								items[i].validated = true;
								
								items[i].bought = amount > 0;
								
								if(!items[i].bought)
								{
									// Counts only rows that become validated in this pass and are
									// not bought.
									numItemsAvailable++;
								}
								
								if(amount > 0)
								{
									ParkManager.AddAvailableAnimalType(items[i].animal);
								}
								else
								{
									ParkManager.RemoveAvailableAnimalType(items[i].animal);
								}
							}
							else
							{
								allItemsValidated = false;
							}
							
							break;
						}
						else
						{
							allItemsValidated = false;
						}
					}
				}
			}
		}
		
	}
		
	static public void OnShow(bool _show)
	{
		if(!_show)
			return;
		
		instance.busyCounter = 0;
	}
	
	static public void Draw(float _fade)
	{//draw grey box containing all store items
		GUI.color = new Color(1, 1, 1, _fade);
		
		Rect drawRect = new Rect(instance.rectGroup);
		// The scrolling offset from the base class shifts the whole list vertically.
		drawRect.y += instance.scrolling;
		
		GUI.BeginGroup(drawRect);	//scroll view
		
		for(int i = 0; i < items.Count; i++)
		{
			GUI.BeginGroup(items[i].rect);	//item
				
				GUI.Label(instance.rectFrame, items[i].locaDesc, instance.styleFrame);
				
				instance.styleIcon.normal.background = items[i].icon;
				GUI.Label(instance.rectIcon, string.Empty, instance.styleIcon);
				
				// Row states are checked in order: the bought marker, a greyed price when offline,
				// dots while unvalidated or buying, and otherwise a live buy button.
				if(fullVersion || items[i].bought)
				{
					GUI.DrawTexture(instance.rectBought, instance.styleBought.normal.background);
				}
				else if(!store.isOnline)
				{
					GUI.Label(instance.rectButton, items[i].locaPrice, instance.styleButtonInactive);
				}
				else if(!items[i].validated || items[i].buyActive)
				{
					GUI.Label(instance.rectButton, busyStrings[busyIndex], instance.styleButtonInactive);
				}
				else if(GUI.Button(instance.rectButton, items[i].locaPrice, instance.styleButton) && !instance.buttonLocked)	//buy button
				{
					instance.selected = i;
					FocusManager.RequestFocus(instance.gameObject, FocusPriority.store);
				}
				
			GUI.EndGroup();
		}
		
		GUI.EndGroup();	//scroll view
		
		GUI.color = Color.white;
	}
	
	/// <summary>
	/// Appends a row at the next stacked position and regrows the group the same way Start does.
	/// </summary>
	void AddItem(StoreItemEx _product)
	{
		float posX = (GuiScaling.scaledWidth - instance.styleGroup.fixedWidth) * 0.5f;
		
		StoreItemInfo info;
		
		info = new StoreItemInfo();
		
		info.locaTitle = LocaManager.GetString(_product.NameLocaId);
		info.locaDesc = LocaManager.GetString(_product.DescriptionLocaId);
		info.locaPrice = LocaManager.GetString(_product.priceLocaId);
		info.icon = _product.Icon;
		info.animal = _product.animalType;
		
		info.rect = new Rect(posX, instance.styleGroup.margin.top + items.Count * (instance.styleGroup.fixedHeight + instance.styleGroup.margin.bottom), instance.styleGroup.fixedWidth, instance.styleGroup.fixedHeight);
		
		items.Add(info);
		
		instance.rectGroup = new Rect(0, 0, GuiScaling.scaledWidth,
				items[items.Count - 1].rect.y + instance.styleGroup.fixedHeight + instance.styleGroup.margin.bottom);
	}
	
	public void OnGetFocus()
	{
		// selected is set to -1 afterwards, so a later focus does not buy again.
		if(selected >= 0)
		{
			OnBuy(items[selected].animal);
		}
		
		
		instance.selected = -1;
		
		FocusManager.ReleaseFocus(null);
	}
	
	/// <summary>
	/// Store contributes an empty savegame entry; ownership comes from the billing store and from
	/// PlayerPrefs.
	/// </summary>
	override public string GetSaveData()
	{
		string data = string.Empty;
		
		return data;
	}
	
	override public void SetSaveData(char _version, string _in)
	{
		if(_version == 0 || string.IsNullOrEmpty(_in))
			return;
	}
	
	static public StoreItemInfo GetItem(AnimalType _animal)
	{
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].animal == _animal)
				return items[i];
		}
		
		return null;
	}
	
	/// <summary>
	/// A row for _animal must exist, or item is null. The result is always false, and completion
	/// arrives through OnPurchaseComplete.
	/// </summary>
	static public bool OnBuy(AnimalType _animal)
	{
		StoreItemInfo item = GetItem(_animal);
		
		store.PurchaseItem(item.productID, instance.OnPurchaseComplete);
		
		item.buyActive = true;
		
		// Counts pending purchases, which IsBusy and popup closing depend on.
		buysActive ++;
		
		return false;
	}
	
	void OnPurchaseComplete(string productId, bool valid)
	{
		buysActive --;
		
		IList<StoreItemComponent> products = store.GetAvailableProducts();
		
		foreach(StoreItemComponent p in products)
		{
			if(p.ProductId.CompareTo(productId) == 0)
			{
				if(valid)
				{
					// Before the savegame is loaded, the animal is appended to the PlayerPrefs
					// list instead.
					if(Savegame.loaded)
					{
						ParkManager.AddAvailableAnimalType(((StoreItemEx)p).animalType);
					}
					else
					{
						List<AnimalType> boughtAnimals = GetSavedPurchasedAnimals();
						boughtAnimals.Add(((StoreItemEx)p).animalType);
						SetSavedPurchasedAnimals(boughtAnimals);
					}
				}
				
				
				for(int i = 0; i < items.Count; i++)
				{
					if(items[i].animal == ((StoreItemEx)p).animalType)
					{
						items[i].buyActive = false;
						
						if(valid)
						{
							items[i].bought = true;
							
							// The store popup closes only when this purchase succeeds and no other
							// purchase is pending.
							if(HUD.GetActivePopup() == PopupType.box_store && buysActive <= 0)
								HUD.ClosePopup(PopupType.box_store);
						}
						
						break;
					}
				}
				
				break;
			}
			
		}
		
		// Recounted from scratch as rows that are validated and not bought.
		numItemsAvailable = 0;
		
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].validated && !items[i].bought)
				numItemsAvailable ++;
		}
	}
	
	static public void RestoreTransactions()
	{
		// A second call while a restore is pending is ignored.
		if(restoreActive)
			return;
		
		store.RestoreTransactions(instance.OnRestoreComplete);
		
		// Resetting the rows makes Draw show dots until OnRestoreComplete validates them again.
		for(int i = 0; i < items.Count; i++)
		{
			items[i].validated = false;
			items[i].bought = false;
		}
		
		restoreActive = true;
	}
	
	public void OnRestoreComplete(string[] _productIds)
	{
		IList<StoreItemComponent> products = store.GetAvailableProducts();
		List<AnimalType> boughtAnimals = GetSavedPurchasedAnimals();
		
		for(int i = 0; i < products.Count; i++)
		{
			StoreItemEx p = (StoreItemEx)products[i];
			
			int amount = store.GetProductAmount(p.ProductId);
			
			if(Savegame.loaded)
			{
				if(amount > 0)
				{
					ParkManager.AddAvailableAnimalType(p.animalType);
				}
				else
				{
					ParkManager.RemoveAvailableAnimalType(p.animalType);
				}
			}
			else
			{
				if(amount > 0)
				{
					boughtAnimals.Add(p.animalType);
				}
				else
				{
					// Remove drops only the first matching entry.
					boughtAnimals.Remove(p.animalType);
				}
			}
			
			SetValidated(p.animalType, amount);
		}
		
		if(!Savegame.loaded)
		{
			SetSavedPurchasedAnimals(boughtAnimals);
		}
		
		numItemsAvailable = 0;
		
		for(int i = 0; i < items.Count; i++)
		{
			if(items[i].validated && !items[i].bought)
				numItemsAvailable ++;
		}
		
		
		restoreActive = false;
	}
	
	static void SetValidated(AnimalType _type, int _count)
	{
		for(int i = 0; i < items.Count; i ++)
		{
			if(items[i].animal == _type)
			{
				items[i].validated = true;
				
				// A negative count marks the row validated but keeps its bought state.
				if(_count >= 0)
					items[i].bought = _count > 0;
				
				return;
			}
		}
	}
	
	static public string GetBusyString()
	{
		return busyStrings[busyIndex];
	}
	
	static public List<AnimalType> GetSavedPurchasedAnimals()
	{
		List<AnimalType> boughtAnimals = new List<AnimalType>();
		
		if(PlayerPrefs.HasKey("PurchasedInApps"))
		{
			// Entries are enum names separated by '|'. An empty string splits into one empty
			// entry, which is skipped.
			string[] data = PlayerPrefs.GetString("PurchasedInApps").Split(new char[]{'|'});
			
			for(int i = 0; i < data.Length; i ++)
			{
				if(string.IsNullOrEmpty(data[i]))
					continue;
				
				try
				{
					AnimalType be = (AnimalType)System.Enum.Parse(typeof(AnimalType), data[i]);
					
					// Enum.Parse also accepts numbers, so "99" parses; IsDefined rejects values
					// that have no member.
					if(System.Enum.IsDefined(typeof(AnimalType), be))
					{
						boughtAnimals.Add(be);
					}
					else
					{
						Debug.LogError(data[i] + " is not an underlying value of AnimalType (Store)");
					}
				}
				catch(System.ArgumentException)
				{
					Debug.LogError(data[i] + " is not a member of AnimalType (Store)");
				}
			}
		}
		
		
		return boughtAnimals;
	}
	
	static public void SetSavedPurchasedAnimals(List<AnimalType> _list)
	{
		string data = string.Empty;
		
		// No separator is added after the last entry, so [a, b] becomes "a|b" and an empty list
		// stores an empty string.
		for(int i = 0; i < _list.Count; i ++)
		{
			data += _list[i].ToString();
			
			if(i + 1 < _list.Count)
				data += "|";
		}
		
		PlayerPrefs.SetString("PurchasedInApps", data);
	}
	
	static public bool IsBusy()
	{
		// Busy while a restore runs or any purchase is pending.
		return restoreActive || buysActive > 0;
	}
	
}
