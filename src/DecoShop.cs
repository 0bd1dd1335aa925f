/*
 * Shop window that lists purchasable items by category tab, drawn in immediate-mode GUI through
 * the static Draw. Clicks in Draw only record an intent (newTab, newItem or confirmState) and
 * request focus; OnGetFocus applies that intent and then releases focus. A purchase takes two
 * steps: clicking an affordable item opens a confirm popup, and Yes makes OnGetFocus call OnBuy.
 * OnBuy deducts the cost and either adds the item to the inventory or activates a matching
 * DecoObject. Bought flags are saved per category, the layout is computed once in InitGUI, and
 * scrolling comes from IScrollableWindow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// rect is the item's local button area and rectGroup its place inside the category group, both set
/// by InitGUI; an item is locked while level-1 &gt; Progress.level.
/// </summary>
[Serializable]
public class DecoShopItem  {
	public Texture2D		icon;
	public string			id;
	public int				costs;
	[HideInInspector]
	public bool				bought;
	/// <summary>
	/// True: OnBuy adds id to the Inventory; false: OnBuy activates the DecoObject whose decoID
	/// equals id.
	/// </summary>
	public bool				inventoryItem = true; // false == deco
	[HideInInspector]
	public Rect				rect;
	[HideInInspector]
	public Rect				rectGroup;
	public int				level;
}

/// <summary>
/// One tab of the shop; enabled is recomputed in OnShow, and rectItemGroup is the scrollable area
/// holding the banner and the items.
/// </summary>
[Serializable]
public class DecoCategory {
	public AnimalType		type;
	public DecoShopItem[]	items;
	public Texture2D		texTab;
	public Texture2D		texTabH;

	[HideInInspector]
	public Rect	rect;
	[HideInInspector]
	public bool	enabled;
	[HideInInspector]
	public Rect rectItemGroup;
}

public class DecoShop  : IScrollableWindow {
	/// <summary>
	/// Deco ids are looked up only in category 0 by IsDecoBought.
	/// </summary>
	public DecoCategory[]	categories;
	public GUIStyle			styleBanner;
	public GUIStyle			styleTab;
	public GUIStyle			styleItem;
	public GUIStyle			styleBought;
	public GUIStyle			styleLocked;
	public GUIStyle			styleCoin;
	public GUIStyle			styleCosts;
	public GUIStyle         styleLevel;
	public GUIStyle			stylePopupConfirm;
	public GUIStyle			styleWndConfirm;
	public GUIStyle			styleBtnConfirmYes;
	public GUIStyle			styleBtnConfirmNo;
	public GUIStyle			styleConfirmPreview;
	public GUIStyle			styleConfirmCosts;
	public GUIStyle			styleConfirmCoin;
	public Texture2D		texBuyBG;
	public float			bgBuyAlpha = 0.7f;

	private Rect			rectTabBar;
	private Rect			rectBannerGroup;
	private Rect			rectBought;
	private Rect			rectLocked;
	private Rect			rectLevel;
	private Rect			rectCoin;
	private Rect			rectCosts;

	/// <summary>
	/// Every DecoObject registered through AddObject, created on first use; its visibility is
	/// toggled after a load or a purchase.
	/// </summary>
	private static List<DecoObject>	decoObjects;
	/// <summary>
	/// -1 means no confirm popup is open; otherwise an index into the selected tab's items.
	/// </summary>
	private static int				selectedTab;
	private static int				selectedItem;

	private Rect	rectPopupConfirm;
	private Rect	rectWndConfirm;
	private Rect	rectBtnConfirmYes;
	private Rect	rectBtnConfirmNo;
	private Rect	rectConfirmPreview;
	private Rect	rectConfirmCosts;
	private Rect	rectConfirmCoin;

	/// <summary>
	/// Pending tab and item chosen in Draw, applied in OnGetFocus.
	/// </summary>
	private static int newTab;
	private static int newItem;
    /// <summary>
    /// Fade of the dark popup background from 0 to 1; it changes by 2 per second, so a full fade
    /// takes about 0.5 s.
    /// </summary>
    private float bgBuyCounter;
	private static ConfirmState confirmState;
	private static DecoShop instance = null;

	public static int numNew			{ get; protected set; }

	void Awake() {
		Savegame.AddClass (this);
	}

	void Start() {
		// instance is set here, not in Awake; the static methods depend on it, and IsDecoBought
		// returns false while it is still null.
		instance = this;
		selectedTab = 0;
		selectedItem = -1;
		InitGUI();
		scrolling = 0;
	}

	override protected void Update() {
		// Fades the overlay in while a confirmation is open and out after it closes.
		if( selectedItem >= 0 && bgBuyCounter < 1 ) {
			bgBuyCounter += 2.0f * Time.deltaTime;
		} else if ( selectedItem < 0 && bgBuyCounter > 0) {
			bgBuyCounter -= 2.0f * Time.deltaTime;
		}


		// The base class applies the drag scrolling and clamps it to the group height.
		base.Update();
	}

	public static void Draw(float _fade) {

		GUI.color = new Color(1f,1f,1f,_fade);

		Rect rectCurrentTabGroup = new Rect(instance.categories[selectedTab].rectItemGroup);
		// The item group is moved by the current scroll offset.
		rectCurrentTabGroup.y += instance.scrolling;

		GUI.BeginGroup(rectCurrentTabGroup);

		GUI.BeginGroup(instance.rectBannerGroup);
		Rect rectBanner = new Rect( News.NewsSystem.GetSingleBanner().banner.rect);
		// The banner rect is authored for a width of 768; e.g. a 384 wide group gives scale 0.5,
		// so a 768x200 banner is drawn at 384x100. x is not scaled.
		float scale = instance.rectBannerGroup.width / 768.0f;
		rectBanner.y *= scale;
		rectBanner.width *= scale;
		rectBanner.height *= scale;

		GUIStyle bannerStyle = new GUIStyle();
		bannerStyle.fixedWidth = rectBanner.width;
		bannerStyle.fixedHeight= rectBanner.height;
		bannerStyle.normal.background = News.NewsSystem.GetSingleBanner().banner.texture.texture;

		if( GUI.Button(rectBanner, string.Empty, bannerStyle) ) {
			// The banner link opens in OnGetFocus, and only if the tab did not change in the same
			// step.
			confirmState = ConfirmState.banner;
			FocusManager.RequestFocus( instance.gameObject, FocusPriority.higher );
		}
		GUI.EndGroup();

		for( int i = 0; i < instance.categories[selectedTab].items.Length; i++ ) {
			DecoShopItem _item = instance.categories[selectedTab].items[i];
			
			GUI.BeginGroup(_item.rectGroup);
			instance.styleItem.normal.background = _item.icon;
			if( _item.bought ) {
				GUI.Label(_item.rect, string.Empty, instance.styleItem);
				GUI.DrawTexture(instance.rectBought, instance.styleBought.normal.background);
			} else {
				// Example: a level 5 item is locked until Progress.level reaches 4.
				if( _item.level-1 > Progress.level ) { // locked!
					GUI.Label(_item.rect, string.Empty, instance.styleItem);
					GUI.Label(instance.rectLocked, string.Empty, instance.styleLocked);
					GUI.Label(instance.rectLevel, _item.level.ToString(), instance.styleLevel);
				} else {
					// While a confirm is open, items are drawn as plain labels so they can't be
					// clicked; clicks are also ignored while buttonLocked signals a drag.
					if( selectedItem >= 0 ) {
						GUI.Label(_item.rect, string.Empty, instance.styleItem);
					} else if( GUI.Button(_item.rect, string.Empty, instance.styleItem) && instance.buttonLocked == false ) {
						newItem = i;
						FocusManager.RequestFocus( instance.gameObject, FocusPriority.higher );
					}
					// Cost shows red when unaffordable; OnGetFocus likewise refuses to open the
					// confirm for it.
					instance.styleCosts.normal.textColor = _item.costs <= Progress.money ? Color.black : Color.red;
					GUI.Label(instance.rectCosts, _item.costs.ToString(), instance.styleCosts);
					GUI.DrawTexture(instance.rectCoin, instance.styleCoin.normal.background);
				}
			}

			GUI.EndGroup();
		}

		GUI.EndGroup();

		GUI.color = Color.white;
		// Tab bar slides in from the left: at fade 0.5 it is shifted by half its width.
		if( _fade < 1.0f ) { // animate the tab bar on startup
			var _moveRectTabBar = new Rect(instance.rectTabBar);
			_moveRectTabBar.x -= (1.0f-_fade) * instance.rectTabBar.width;
			GUI.BeginGroup( _moveRectTabBar );
		} else {
			GUI.BeginGroup( instance.rectTabBar );
		}
		for( int i = 0; i < instance.categories.Length; i++ ) {
			// The selected tab is drawn as a texture, not a button, so clicking it again does
			// nothing.
			if( i == selectedTab ) { // display as selected
				GUI.DrawTexture(instance.categories[i].rect, instance.categories[i].texTabH);
			} else {
				instance.styleTab.normal.background = instance.categories[i].texTab;
				if( instance.categories[i].enabled ) { // selectable
					if( GUI.Button(instance.categories[i].rect, string.Empty, instance.styleTab) ) {
						newTab = i;
						FocusManager.RequestFocus( instance.gameObject, FocusPriority.higher );
					}
				} else { // animal not available. So show categorie image transluent
					// Disabled categories get no button, only a half-transparent label.
					GUI.color = new Color(1,1,1,0.5f);
					GUI.Label(instance.categories[i].rect, string.Empty, instance.styleTab);
					GUI.color = Color.white;
				}
			}
		}

		GUI.EndGroup();


		if( instance.bgBuyCounter > 0 && selectedItem >= 0 ) {
			
			GUI.color = new Color(0,0,0, instance.bgBuyCounter*instance.bgBuyAlpha);
            // The overlay is drawn unscaled to cover the real screen; scaling is turned back on
            // right after.
            GuiScaling.SetScaling(false);
            GUI.DrawTexture(GuiScaling.realScreenRect, instance.texBuyBG);
            GuiScaling.SetScaling(true);
            GUI.color = Color.white;
			GUI.BeginGroup(instance.rectPopupConfirm);
			GUI.Label(instance.rectWndConfirm, LocaManager.GetString("BUY_DECO_CONFIRM"), instance.styleWndConfirm);
			
			GUI.DrawTexture(instance.rectConfirmPreview, instance.categories[selectedTab].items[selectedItem].icon);
			GUI.Label(instance.rectConfirmCosts, instance.categories[selectedTab].items[selectedItem].costs.ToString(), instance.styleConfirmCosts);
			GUI.Label(instance.rectConfirmCoin, string.Empty, instance.styleConfirmCoin);
			
			if( GUI.Button(instance.rectBtnConfirmYes, string.Empty, instance.styleBtnConfirmYes) ) {
				confirmState = ConfirmState.confirmed;
				FocusManager.RequestFocus( instance.gameObject, FocusPriority.higher );
			}
			if( GUI.Button(instance.rectBtnConfirmNo, string.Empty, instance.styleBtnConfirmNo) ) {
				confirmState = ConfirmState.cancel;
				FocusManager.RequestFocus( instance.gameObject, FocusPriority.higher );
			}
			GUI.EndGroup();
		}
		GUI.color = Color.white;
	}


	/// <summary>
	/// Called once focus is granted. Precedence after a tab change is: banner link, then the
	/// confirm result, then opening a confirm for newItem. Every path releases focus and plays the
	/// button sound.
	/// </summary>
	public void OnGetFocus() {

		// A tab change takes priority, resets scroll state and closes an open purchase confirmation;
		// any pending banner action waits for a later focus.
		if( selectedTab != newTab ) {
			selectedTab = newTab;
			selectedItem = -1;
			rectGroup = instance.categories[selectedTab].rectItemGroup;
			delta = 0;
			scrolling = 0;
		} else {
			if( confirmState == ConfirmState.banner ) {
				Application.OpenURL( News.NewsSystem.GetSingleBanner().link );
				confirmState = ConfirmState.undef;
			} else if( confirmState != ConfirmState.undef ) {
				if( confirmState == ConfirmState.confirmed ) {
					// Buys the item shown in the popup, which is the selected tab's item at
					// selectedItem.
					OnBuy( instance.categories[selectedTab].items[selectedItem] );
				}
				// Both Yes and No close the popup.
				selectedItem = -1;
				confirmState = ConfirmState.undef;
			} else if( instance.categories[selectedTab].items[newItem].bought == false && instance.categories[selectedTab].items[newItem].costs <= Progress.money ) {
				selectedItem = newItem;
			} else {
				newItem = selectedItem;
			}
		}
		FocusManager.ReleaseFocus( this.gameObject );
		Game.PlayButtonSound();
	}

	/// <summary>
	/// Each item writes "1|" or "0|" and each category ends with "&amp;"; e.g. categories of 2 and
	/// 1 items with only the first bought give "1|0|&amp;0|&amp;".
	/// </summary>
	public override string GetSaveData () {
		string _out = string.Empty;
		for( int i = 0; i < categories.Length; i++ ) {
			for( int j = 0; j < categories[i].items.Length; j++ ) {
				_out += categories[i].items[j].bought ? "1|" : "0|";
			}
			_out += "&";
		}
		return _out;
	}

	public override void SetSaveData (char _version, string _in) {
		if (_version == 0 || string.IsNullOrEmpty(_in)) { // nothing to do, everything was initialized on start
			CountNew();
			return;
		}

		// The trailing empty piece after the last "&" and empty entries after a "|" are skipped,
		// extra pieces beyond the known categories or items are ignored, and missing ones keep
		// their current flag.
		var _splitData = _in.Split('&');

		for( int i = 0; i < _splitData.Length; i++ ) {
			if( i >= categories.Length )
				break;
			if( _splitData[i].Length < 1 )
				continue;
			var _splitCategory = _splitData[i].Split('|');
			for( int j = 0; j < _splitCategory.Length; j++ ) {
				if( j >= categories[i].items.Length )
					break;
				if( _splitCategory[j].Length < 1 )
					continue;
				categories[i].items[j].bought = _splitCategory[j][0] == '1';
			}
		}
		CountNew();

		// Registered deco objects are shown or hidden to match the loaded flags.
		if( decoObjects != null ) {
			for( int i = 0; i < decoObjects.Count; i++ ) {
				decoObjects[i].gameObject.SetActive( IsDecoBought( decoObjects[i].decoID ) );
			}
		}
	}

	/// <summary>
	/// Only category 0 is searched; an unknown id gives false.
	/// </summary>
	public static bool IsDecoBought(string _id) {
		if( instance == null )
			return false;
		for( int j = 0; j < instance.categories[0].items.Length; j++ ) {
			if( instance.categories[0].items[j].id.CompareTo( _id ) == 0 ) {
				return instance.categories[0].items[j].bought;
			}
		}

		return false;
	}

	/// <summary>
	/// The return value is used by DecoObject for SetActive, so an object registered before its
	/// item is bought starts hidden.
	/// </summary>
	public static bool AddObject( DecoObject _obj ) {
		if( decoObjects == null )
			decoObjects = new List<DecoObject>();
		decoObjects.Add( _obj );
		return IsDecoBought( _obj.decoID );
	}

	public static void OnBuy(DecoShopItem _item) {
		//set item as bought and store
		_item.bought = true;
		Progress.AddMoney(-_item.costs);
		if( _item.inventoryItem ) { //inventory item
			Inventory.AddItem(_item.id);
			Inventory.Reload();
		} else { // this is a deco object
			// Only the first DecoObject with a matching id is activated.
			for( int i = 0; i < decoObjects.Count; i++ ) {
				if( decoObjects[i].decoID.CompareTo( _item.id ) == 0 ) {
					decoObjects[i].gameObject.SetActive(true);
					break;
				}
			}
			//search for deco object and activate
		}
		ActionCounter.OnAction(ActionType.buyDeco);
		CountNew();
	}

	/// <summary>
	/// Enabling the component drives Update, and so the scrolling and the overlay fade.
	/// </summary>
	public static void OnShow(bool _show) {
		if( _show ) {
		   instance.scrolling=0;
		}
		instance.enabled = _show;
		instance.delta = 0;

		// During the tutorial the shop always opens on tab 1, with the scroll state reset.
		if( Tutorial.isActive ) {
			newTab = 1;
			selectedTab = 1;
			instance.rectGroup = instance.categories[selectedTab].rectItemGroup;
			instance.delta = 0;
			instance.scrolling = 0;
		}

		for( int i = 0; i < instance.categories.Length; i++ ) {
			// A tab is selectable when it has no animal type or when its animal is available in
			// the park.
			instance.categories[i].enabled = instance.categories[i].type == AnimalType.none || ParkManager.IsAnimalAvailable(instance.categories[i].type);
		}

		//load news
		if( _show ) {
            // The banner is loaded on show and its images released on hide, so Draw relies on
            // OnShow(true) having run.
            News.NewsSystem.LoadSingleBanner(-1);
        }
        else
        {
            News.NewsSystem.ReleaseImages();
        }
	}

	private void InitGUI() {
		// Tab bar height is n tabs plus n-1 gaps; e.g. 4 tabs of 80 with a margin of 10 give 350.
		float _height = styleTab.fixedHeight * categories.Length  + styleTab.margin.bottom * (categories.Length-1);
		rectTabBar = new Rect(0, (GuiScaling.scaledHeight-styleTab.margin.top-_height)*0.5f+styleTab.margin.top, styleTab.fixedWidth, _height);

		float _widthRight = Mathf.Max(styleItem.fixedWidth*2+styleItem.margin.right, styleBanner.fixedWidth);
		float _heightRight = styleBanner.margin.top + styleBanner.fixedHeight + styleBanner.margin.bottom; // banner

		// The content column is centered but starts no further left than the right edge of the tab
		// bar.
		float _x = Mathf.Max((GuiScaling.scaledWidth - _widthRight)*0.5f,styleTab.fixedWidth+styleTab.margin.right);
		
		
		// Centers each item in one half of the column; e.g. width 400 and item width 150 give x =
		// 25 on the left and 225 on the right.
		float _xLeft = (_widthRight*0.5f-styleItem.fixedWidth) * 0.5f;
		float _xRight = (_widthRight*0.5f-styleItem.fixedWidth) * 0.5f + _widthRight*0.5f;
		
		for( int i = 0; i < categories.Length; i++ ) {
			categories[i].rect = new Rect(0,i*(styleTab.fixedHeight+styleTab.margin.bottom),styleTab.fixedWidth,styleTab.fixedHeight);
			// Two items per row, rounded up: 5 items need 3 rows.
			var _numLines = System.Convert.ToInt32(Mathf.Ceil((categories[i].items.Length)*0.5f));
			categories[i].rectItemGroup = new Rect();
			categories[i].rectItemGroup.width = _widthRight;
			categories[i].rectItemGroup.x = _x;
			categories[i].rectItemGroup.height = _heightRight + (styleItem.fixedHeight+styleItem.margin.bottom) * _numLines;
			categories[i].rectItemGroup.y = 0;

			for( int j = 0; j < categories[i].items.Length; j++ ) {
				categories[i].items[j].rect = new Rect(0, 0, styleItem.fixedWidth, styleItem.fixedHeight);
				categories[i].items[j].rectGroup = new Rect(categories[i].items[j].rect);
				// Even indices go in the left column and odd ones in the right, in row j/2 below
				// the banner.
				categories[i].items[j].rectGroup.x = (j % 2) == 0 ? _xLeft : _xRight;
				categories[i].items[j].rectGroup.y = styleBanner.margin.top + styleBanner.fixedHeight + styleBanner.margin.bottom + styleItem.margin.bottom + (j/2)*styleItem.fixedHeight;
			}
		}


		rectBought = new Rect(styleBought.margin.left, styleBought.margin.top, styleBought.fixedWidth, styleBought.fixedHeight);
		rectLocked = new Rect(styleLocked.margin.left, styleLocked.margin.top, styleLocked.fixedWidth, styleLocked.fixedHeight);
		rectCoin = new Rect(styleCoin.margin.left, styleCoin.margin.top, styleCoin.fixedWidth, styleCoin.fixedHeight);
		rectCosts = new Rect(styleCosts.margin.left, styleCosts.margin.top, styleCosts.fixedWidth, styleCosts.fixedHeight);
		rectLevel	= new Rect(styleLevel.margin.left, styleLevel.margin.top, styleLevel.fixedWidth, styleLevel.fixedHeight);
		rectBannerGroup = new Rect( (_widthRight - styleBanner.fixedWidth)*0.5f, styleBanner.margin.top, styleBanner.fixedWidth, styleBanner.fixedHeight);


		// Gives the base class the height of the current tab, used to clamp scrolling.
		rectGroup = categories[selectedTab].rectItemGroup;
		
		// The popup is centered on the scaled screen; the Yes and No buttons are anchored at the
		// window's bottom right by their margins.
		rectPopupConfirm = new Rect( (GuiScaling.scaledWidth-stylePopupConfirm.fixedWidth)*0.5f + stylePopupConfirm.margin.left, (GuiScaling.scaledHeight-stylePopupConfirm.fixedHeight)*0.5f + stylePopupConfirm.margin.top, stylePopupConfirm.fixedWidth, stylePopupConfirm.fixedHeight);
		rectWndConfirm = new Rect(styleWndConfirm.margin.left, styleWndConfirm.margin.top, styleWndConfirm.fixedWidth, styleWndConfirm.fixedHeight);
		rectBtnConfirmYes = new Rect(rectWndConfirm.width-styleBtnConfirmYes.margin.right-styleBtnConfirmYes.fixedWidth,rectWndConfirm.height-styleBtnConfirmYes.margin.bottom-styleBtnConfirmYes.fixedHeight,styleBtnConfirmYes.fixedWidth, styleBtnConfirmYes.fixedHeight);
		rectBtnConfirmNo = new Rect(rectWndConfirm.width-styleBtnConfirmNo.margin.right-styleBtnConfirmNo.fixedWidth,rectWndConfirm.height-styleBtnConfirmNo.margin.bottom-styleBtnConfirmNo.fixedHeight,styleBtnConfirmNo.fixedWidth, styleBtnConfirmNo.fixedHeight);
		rectConfirmPreview = new Rect(styleConfirmPreview.margin.left, styleConfirmPreview.margin.top, styleConfirmPreview.fixedWidth, styleConfirmPreview.fixedHeight);
		rectConfirmCosts = new Rect(styleConfirmCosts.margin.left, styleConfirmCosts.margin.top, styleConfirmCosts.fixedWidth, styleConfirmCosts.fixedHeight);
		rectConfirmCoin = new Rect(styleConfirmCoin.margin.left, styleConfirmCoin.margin.top, styleConfirmCoin.fixedWidth, styleConfirmCoin.fixedHeight);
	}

	/// <summary>
	/// Counts unbought items with level &lt;= Progress.level+1, the same items Draw shows unlocked;
	/// e.g. a level 5 item counts once Progress.level is 4.
	/// </summary>
	public static void CountNew() {
		numNew = 0;
		for( int i = 0; i < instance.categories.Length; i++ ) {
			for( int j = 0; j < instance.categories[i].items.Length; j++ ) {
				if( !instance.categories[i].items[j].bought  && instance.categories[i].items[j].level <= Progress.level+1) {
					numNew++;
				}
			}
		}
	}
	
	public static bool OnClose() {
		// Closing the shop drops any open confirmation; the close is never refused.
		selectedItem = -1;
		return true;
	}
	
	/// <summary>
	/// undef means there is no pending popup or banner result for OnGetFocus to act on.
	/// </summary>
	private enum ConfirmState { undef, confirmed, cancel, banner };
}
