using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Item bar at the bottom of the screen while a box is entered. It shows the items of the current
/// tab that suit the box's animal; an item is dragged from the bar onto the box. Added items are
/// saved as a '|'-separated list of ids.
/// </summary>
public class Inventory : ISavedata {
	public enum ItemTab {
		std,
		med,
		deco
	}

	public List<ItemData> items;

	public float fadeSpeed = 2;
	public GUIStyle styleBar;
	public GUIStyle styleItem;
	public GUIStyle styleTabStd;
	public GUIStyle styleTabMed;
	public GUIStyle styleTabDeco;
	public GUIStyle styleInUse;
	public GUIStyle styleHighlight;

	UIpos posBar;
	GUIStyle[] stylesTab;
	Rect[] rectsTab;
	List<ItemData> visibleItems = new List<ItemData>();
	List<Rect> rectsItem = new List<Rect>();

	ItemTab tab = ItemTab.std;
	ItemTab newTab;
	ItemData dragItem;			// item under the finger, set on drag start, lifted on focus
	bool dragging;
	int dragFinger = -1;
	Vector2 dragPos;

	// Show may come before Awake (CamControl.Awake), so the wanted state is kept until Start.
	static bool shown;
	static Inventory instance;

	void Awake() {
		instance = this;

		// Free items are available from the start; added ones come from the savegame.
		for (int i = 0; i < items.Count; i++) {
			items[i].available = items[i].free;
		}

		Savegame.AddClass(this);
	}

	void Start() {
		useGUILayout = false;

		// The bar is as wide as the screen minus its margins unless it has a fixed width.
		float w = styleBar.fixedWidth > 0 ? styleBar.fixedWidth : GuiScaling.scaledWidth - styleBar.margin.left - styleBar.margin.right;
		posBar = new UIpos(
			new Rect(styleBar.margin.left, GuiScaling.scaledHeight - styleBar.fixedHeight - styleBar.margin.bottom, w, styleBar.fixedHeight),		// On
			new Rect(styleBar.margin.left, GuiScaling.scaledHeight + 50, w, styleBar.fixedHeight),		// Off
			fadeSpeed, false);
		posBar.SetOnOff(shown);

		// Tabs are indexed by ItemTab and placed inside the bar by their margins.
		stylesTab = new GUIStyle[] { styleTabStd, styleTabMed, styleTabDeco };
		rectsTab = new Rect[stylesTab.Length];
		for (int i = 0; i < stylesTab.Length; i++) {
			rectsTab[i] = new Rect(stylesTab[i].margin.left, stylesTab[i].margin.top, stylesTab[i].fixedWidth, stylesTab[i].fixedHeight);
		}

		Reload();
	}

	void OnEnable() {
		GetComponent<DragRecognizer>().OnGesture += OnDrag;
	}

	void OnDisable() {
		GetComponent<DragRecognizer>().OnGesture -= OnDrag;
	}

	void Update() {
		posBar.Update();
	}

	void OnGUI() {
		GuiScaling.SetScaling(true);

		if (posBar.IsVisible()) {
			GUI.BeginGroup(posBar.rectCurrent, styleBar);

			for (int i = 0; i < stylesTab.Length; i++) {
				// The current tab is drawn as a label, so only the others can be clicked.
				if (i == (int)tab) {
					GUI.Label(rectsTab[i], GUIContent.none, stylesTab[i]);
				} else {
					GUI.color = new Color(1, 1, 1, 0.6f);
					if (HUD.DrawButton(rectsTab[i], stylesTab[i], ButtonType.std)) {
						newTab = (ItemTab)i;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
					GUI.color = Color.white;
				}
			}

			for (int i = 0; i < visibleItems.Count; i++) {
				DrawItem(rectsItem[i], visibleItems[i]);
				if (visibleItems[i].inUse) {
					GUI.Label(GetMarkRect(rectsItem[i], styleInUse), GUIContent.none, styleInUse);
				}
				if (visibleItems[i].highlight) {
					GUI.Label(GetMarkRect(rectsItem[i], styleHighlight), GUIContent.none, styleHighlight);
				}
			}

			GUI.EndGroup();
		}

		if (dragging) {
			// Touch y points up and is in pixels, GUI y points down and is scaled.
			Rect r = new Rect(dragPos.x / GuiScaling.factor - 0.5f * styleItem.fixedWidth, GuiScaling.scaledHeight - dragPos.y / GuiScaling.factor - 0.5f * styleItem.fixedHeight, styleItem.fixedWidth, styleItem.fixedHeight);
			DrawItem(r, dragItem);
		}

		GuiScaling.SetScaling(false);
	}

	void DrawItem(Rect _rect, ItemData _item) {
		if (_item.sprite != null && _item.sprite.texture != null) {
			GUI.DrawTexture(_rect, _item.sprite.texture);
		}
	}

	Rect GetMarkRect(Rect _slot, GUIStyle _style) {
		// A mark without a fixed size covers the whole slot.
		return new Rect(_slot.x + _style.margin.left, _slot.y + _style.margin.top,
			_style.fixedWidth > 0 ? _style.fixedWidth : _slot.width, _style.fixedHeight > 0 ? _style.fixedHeight : _slot.height);
	}

	public void OnGetFocus() {
		if (FocusManager.GetFocusPriority() == FocusPriority.gui) {
			SetTab(newTab);
			ActionCounter.OnAction(GetTabAction(newTab), ParkManager.actAnimalBox != null ? ParkManager.actAnimalBox.animalType : AnimalType.none);
			FocusManager.ReleaseFocus(gameObject);
			Game.PlayButtonSound();
		} else if (FocusManager.GetFocusPriority() == FocusPriority.higher) {
			// The drag may have ended or been cancelled before the focus came.
			if (dragItem == null || ParkManager.actAnimalBox == null) {
				dragItem = null;
				FocusManager.ReleaseFocus(gameObject);
				return;
			}
			dragging = true;
			ParkManager.actAnimalBox.OnItemDrag(dragItem);
		}
	}

	public void OnDrag(DragGesture _gesture) {
		if (_gesture.Phase == ContinuousGesturePhase.Started) {
			if (ParkManager.actAnimalBox == null || HUD.IsPopupActive() || !IsAtPosition() || dragItem != null) {
				return;
			}
			// The slot is the one the finger went down on, before it moved far enough to drag.
			for (int i = 0; i < visibleItems.Count; i++) {
				Rect r = new Rect(posBar.rectCurrent.x + rectsItem[i].x, posBar.rectCurrent.y + rectsItem[i].y, rectsItem[i].width, rectsItem[i].height);
				if (GuiScaling.IsFingerInScaledRect(_gesture.StartPosition, r)) {
					dragItem = visibleItems[i];
					dragFinger = _gesture.Fingers[0].Index;
					dragPos = _gesture.Position;
					FocusManager.RequestFocus(gameObject, FocusPriority.higher);
					break;
				}
			}
		} else if (dragItem == null || dragFinger != _gesture.Fingers[0].Index) {
			return;
		} else if (_gesture.Phase == ContinuousGesturePhase.Updated) {
			dragPos = _gesture.Position;
		} else if (_gesture.Phase == ContinuousGesturePhase.Ended) {
			ItemData item = dragItem;
			bool lifted = dragging;
			dragItem = null;
			dragging = false;
			dragFinger = -1;

			if (lifted && ParkManager.actAnimalBox != null) {
				if (ParkManager.actAnimalBox.OnItemDrop(item, _gesture.Position) && item.soundDrop != null) {
					audio.PlayOneShot(item.soundDrop);
				}
				// A dropped deco is now in use.
				Reload();
			}
			FocusManager.ReleaseFocus(gameObject);
		}
	}

	static ActionType GetTabAction(ItemTab _tab) {
		switch (_tab) {
		case ItemTab.med: return ActionType.inventoryTabMed;
		case ItemTab.deco: return ActionType.inventoryTabDeco;
		}
		return ActionType.inventoryTabStd;
	}

	/// <summary>
	/// Slides the bar in or out; it only comes in while a box is entered.
	/// </summary>
	public static void Show(bool _show) {
		if (_show && ParkManager.actAnimalBox == null) {
			return;
		}
		shown = _show;
		if (instance == null || instance.posBar == null) {
			return;
		}
		if (!_show && instance.dragItem != null) {
			ReleaseItem();
		}
		instance.posBar.SetOnOff(_show);
		if (_show) {
			Reload();
		}
	}

	/// <summary>
	/// True once the bar is switched on and fully slid in.
	/// </summary>
	public static bool IsAtPosition() {
		return instance != null && instance.posBar != null && instance.posBar.IsReady();
	}

	/// <summary>
	/// Cancels a drag in progress and clears the box's drag highlights.
	/// </summary>
	public static void ReleaseItem() {
		if (instance == null || instance.dragItem == null) {
			return;
		}
		if (instance.dragging && ParkManager.actAnimalBox != null) {
			ParkManager.actAnimalBox.OnItemDrop();
		}
		instance.dragItem = null;
		instance.dragging = false;
		instance.dragFinger = -1;
		FocusManager.ReleaseFocus(instance.gameObject);
	}

	/// <summary>
	/// Rebuilds the bar from the current tab and the entered box.
	/// </summary>
	public static void Reload() {
		AnimalBox box = ParkManager.actAnimalBox;
		instance.visibleItems.Clear();
		instance.rectsItem.Clear();
		if (box == null) {
			return;
		}

		GUIStyle s = instance.styleItem;
		for (int i = 0; i < instance.items.Count; i++) {
			ItemData item = instance.items[i];
			if (item.tab != instance.tab || !item.enabled || !item.available || !IsForAnimal(item, box.animalType)) {
				continue;
			}
			if (item.season != Season.undef && !SeasonManager.IsSeasonActive(item.season)) {
				continue;
			}
			item.inUse = box.IsDecoPresent(item.id);
			// Slots start at the left margin and are spaced by the right margin.
			instance.rectsItem.Add(new Rect(s.margin.left + instance.visibleItems.Count * (s.fixedWidth + s.margin.right), s.margin.top, s.fixedWidth, s.fixedHeight));
			instance.visibleItems.Add(item);
		}
	}

	static bool IsForAnimal(ItemData _item, AnimalType _type) {
		if (_item.animals == null) {
			return false;
		}
		for (int i = 0; i < _item.animals.Length; i++) {
			if (_item.animals[i] == AnimalType.all || _item.animals[i] == _type) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Switches the tab without reporting an action (for the tutorial).
	/// </summary>
	public static void SetTab(ItemTab _tab) {
		instance.tab = _tab;
		Reload();
	}

	/// <summary>
	/// Marks the item with this id; null or empty clears the mark.
	/// </summary>
	public static void Highlight(string _id) {
		for (int i = 0; i < instance.items.Count; i++) {
			instance.items[i].highlight = !string.IsNullOrEmpty(_id) && instance.items[i].id == _id;
		}
	}

	/// <summary>
	/// The item with this id, null if there is none.
	/// </summary>
	public static ItemData GetItemData(string _id) {
		if (instance == null || string.IsNullOrEmpty(_id)) {
			return null;
		}
		for (int i = 0; i < instance.items.Count; i++) {
			if (instance.items[i].id == _id) {
				return instance.items[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Makes the item with this id available.
	/// </summary>
	public static void AddItem(string _id) {
		ItemData item = GetItemData(_id);
		if (item != null) {
			item.available = true;
		} else {
			Debug.LogWarning("Inventory: no item " + _id);
		}
	}

	#region Savegame

	/// <summary>
	/// The ids of the added (not free) available items, each followed by '|'.
	/// </summary>
	public override string GetSaveData() {
		string data = string.Empty;
		for (int i = 0; i < items.Count; i++) {
			if (items[i].available && !items[i].free) {
				data += items[i].id + "|";
			}
		}
		return data;
	}

	public override void SetSaveData(char _version, string _in) {
		// Version 0 or empty data is a new game: only the free items, set in Awake.
		if (_version == 0 || string.IsNullOrEmpty(_in)) {
			return;
		}

		for (int i = 0; i < items.Count; i++) {
			items[i].available = items[i].free;
		}
		string[] ids = _in.Split('|');
		for (int i = 0; i < ids.Length; i++) {
			// The trailing '|' leaves an empty last piece.
			if (!string.IsNullOrEmpty(ids[i])) {
				AddItem(ids[i]);
			}
		}
		Reload();
	}

	#endregion
}
