// Builds the game's scene in code, as Unity's scene loading would, with plain inspector values.
// Art is blank: textures are blank placeholders, clips are silent, and animator clips are timed
// placeholders that fire the animation events the code names.
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Layer numbers shared by the colliders built below. Build gives each its name, and layer 10
	/// is named there too but has no constant. A collider's layer decides which group it joins, for
	/// example clickable boxes against the item receivers on animals and equipment.
	/// </summary>
	public const int layerClick = 8, layerItem = 9, layerDirt = 12, layerLitter = 13;

	#region helpers
	/// <summary>
	/// Creates a named object. With a parent it is attached without keeping world position, so
	/// _local is measured from the parent. Passing null leaves it at the scene root, where the
	/// local position is its world position.
	/// </summary>
	static GameObject Obj(string _name, Transform _parent, Vector3 _local)
	{
		GameObject g = new GameObject(_name);
		if (_parent != null) g.transform.SetParent(_parent, false);
		g.transform.localPosition = _local;
		return g;
	}
	static GameObject Obj(string _name) { return Obj(_name, null, Vector3.zero); }

	/// <summary>
	/// Blank texture, 64 by 64 unless a size is given. Sprites built from it in BuildInventory use
	/// the same 64 by 64 rectangle.
	/// </summary>
	static Texture2D Tex(string _name, int _w = 64, int _h = 64) { return new Texture2D(_w, _h) { name = _name }; }
	static AudioClip Clip(string _name) { return AudioClip.Create(_name, 0.5f); }

	/// <summary>
	/// Margins are taken in the order left, top, right, bottom, like CSS. For example,
	/// Style("btn_back", 70, 70, 10, 250, 10) gives left 10, top 250, right 10 and bottom 0.
	/// </summary>
	static GUIStyle Style(string _name, float _w, float _h, int _left = 0, int _top = 0, int _right = 0, int _bottom = 0)
	{
		GUIStyle s = new GUIStyle();
		s.name = _name;
		s.fixedWidth = _w;
		s.fixedHeight = _h;
		// RectOffset's constructor takes left, right, top, bottom, so the arguments are reordered
		// here. Passing them in Style's own order would swap the top and right margins.
		s.margin = new RectOffset(_left, _right, _top, _bottom);
		// The background texture matches the fixed size but is at least 1 pixel on each side.
		// Styles with width or height 0, such as "store_bg" or "inventory_bar", still get a 1 by 1
		// or 1 by 110 texture while fixedWidth stays 0.
		s.normal.background = Tex(_name, (int)Mathf.Max(1, _w), (int)Mathf.Max(1, _h));
		return s;
	}

	/// <summary>
	/// Sets the layer on the object itself, not on a child. It then sizes a BoxCollider there,
	/// centred on the object unless the caller moves .center afterwards.
	/// </summary>
	static BoxCollider Collider(GameObject _g, Vector3 _size, int _layer)
	{
		_g.layer = _layer;
		// An existing collider is reused, so a second call on the same object resizes it and moves
		// it to the new layer instead of adding another.
		BoxCollider c = _g.GetComponent<BoxCollider>() ?? _g.AddComponent<BoxCollider>();
		c.size = _size;
		return c;
	}

	/// <summary>
	/// Makes a camera pose: a positioned object with a Camera that holds the field of view, plus a
	/// CameraTarget. The returned CameraTarget is what boxes, the van and CamControl store.
	/// </summary>
	static CameraTarget CamTarget(string _name, Transform _parent, Vector3 _local, float _pitch, float _fov)
	{
		GameObject g = Obj(_name, _parent, _local);
		// Sets the world rotation, not the local one, so the pitch stays as given whatever the
		// parent's rotation is. Yaw and roll are zero.
		g.transform.rotation = Quaternion.Euler(_pitch, 0, 0);
		g.AddComponent<Camera>().fieldOfView = _fov;
		return g.AddComponent<CameraTarget>();
	}

	/// <summary>
	/// Particle duration defaults to one second. Callers that only need an effect slot pass no
	/// duration.
	/// </summary>
	static ParticleSystem Particles(string _name, Transform _parent, Vector3 _local, float _duration = 1f)
	{
		ParticleSystem p = Obj(_name, _parent, _local).AddComponent<ParticleSystem>();
		p.duration = _duration;
		return p;
	}

	/// <summary>
	/// Every visual gets a MeshRenderer and its own Material named after the object. Later changes
	/// to one object's material do not affect another's.
	/// </summary>
	static Renderer Visual(GameObject _g)
	{
		Renderer r = _g.AddComponent<MeshRenderer>();
		r.material = new Material() { name = _g.name };
		return r;
	}

	/// <summary>
	/// Every prefab in BuildPrefabs and ParticleEffectPrefab goes through here and is flagged with
	/// isAsset. Objects built with Obj alone are not.
	/// </summary>
	static GameObject Prefab(string _name)
	{
		GameObject g = Obj(_name);
		g.isAsset = true;
		return g;
	}
	#endregion

	/// <summary>
	/// Order matters here. Layer names and the head-tracking flag come first. BuildPrefabs must run
	/// before AnimalData, ParkManager and BuildInventory, because each of them takes the prefabs it
	/// returns. The houses are built last and then handed to the ParkManager built earlier.
	/// </summary>
	public static void Build(bool _tutorial)
	{
		LayerMask.SetLayerName(layerClick, "clickable");
		LayerMask.SetLayerName(layerItem, "item_reciever");
		LayerMask.SetLayerName(10, "shadow");
		LayerMask.SetLayerName(layerDirt, "dirt");
		LayerMask.SetLayerName(layerLitter, "litter");
		// Set before any object loads. The script's "head" command then feeds HeadTrackingReceiver
		// directly.
		HeadTrackingReceiver.isAvailable = true;

		// FocusManager first, so its Update decides the last frame's requests before anyone else runs.
		Obj("FocusManager").AddComponent<FocusManager>();

		// One object carries GUI scaling, localisation and the savegame together.
		GameObject managers = Obj("Managers");
		managers.AddComponent<GuiScaling>();
		LocaManager loca = managers.AddComponent<LocaManager>();
		loca.locale = "en";
		loca.supportedLocales = new[] { "en" };
		// German is requested often enough to need a mapping, but only "en" is listed as
		// supported. A "de" request is therefore served with the English texts.
		loca.mappings = new[] { new LocaManager.LocaMapping { requestedLoca = "de", usedLoca = "en" } };
		Savegame save = managers.AddComponent<Savegame>();
		save.savegameName = "savegame";
		save.savegameKey = "park-rescue-key";

		// The Game object holds the shared button sound and the particle-effect prefabs set just
		// below.
		Game game = Obj("Game").AddComponent<Game>();
		game.soundButton = Clip("button");

		BuildHud();
		// Returns the van, the animal prefab arrays per type and the deco prefabs keyed by
		// inventory id. All of them are wired into components further down.
		BuildPrefabs(out GameObject van, out GameObject[] squirrels, out GameObject[] skunks, out GameObject[] marmots, out Dictionary<string, GameObject> decoPrefabs);
		// The name "fx_hearts" matches the argument the animal prefab's "touch" clip passes to
		// StartParticleEffect, so the two strings must be changed together.
		game.particleEffects = new[] { ParticleEffectPrefab("fx_hearts") };

		// Progress, day and park
		GameObject progressObj = Obj("Progress");
		progressObj.AddComponent<AudioSource>();
		Progress progress = progressObj.AddComponent<Progress>();
		// The saveIds used here are park 1, progress 2, day 3, counter 4, shop 5, store 6,
		// inventory 7 and tutorial 8. They are all distinct, so a new saving component should take
		// an unused number.
		progress.saveId = 2;
		progress.styleStar = Style("xp_star", 80, 40);
		progress.timeFlyingXP = 1.5f;
		progress.wayFlyingXP = 100;
		progress.offsetFlyingXP = -20;
		progress.soundLevelUp = Clip("levelup");
		progress.soundXP = Clip("xp");
		progress.soundGold = Clip("gold");

		// The day manager sets the day length and the clock-out minimum. Animal delays fall
		// between animalDelayMin and animalDelayMax, which keep min at or below max (20 to 40
		// here).
		GameObject dayObj = Obj("DayManager");
		dayObj.AddComponent<AudioSource>();
		DayManager day = dayObj.AddComponent<DayManager>();
		day.saveId = 3;
		day.secondsPerDay = 240;
		day.clockoutSecondsMin = 30;
		day.animalDelayMin = 20;
		day.animalDelayMax = 40;
		day.sndClockout = Clip("clockout");

		GameObject parkObj = Obj("ParkManager");
		parkObj.AddComponent<AudioSource>();
		ParkManager park = parkObj.AddComponent<ParkManager>();
		park.saveId = 1;
		park.xpPerDay = 10;
		park.moneyPerDay = 10;
		// The van prefab becomes the park's transporter, which ParkManager spawns.
		park.prefabTransporter = van;
		park.soundZoo = Clip("zoo");
		park.soundTransporter = Clip("transporter");

		AnimalData data = Obj("AnimalData").AddComponent<AnimalData>();
		// The order follows MedicineType: cold, flu, rash, injury.
		data.afflictions = new[] {
			new AfflictionInfo { locaID = "AFFLICTION_COLD", icon = Tex("icon_cold"), healthStartMin = 0.3f, healthStartMax = 0.6f, medicationItem = ItemType.pill },
			new AfflictionInfo { locaID = "AFFLICTION_FLU", icon = Tex("icon_flu"), healthStartMin = 0.3f, healthStartMax = 0.6f, medicationItem = ItemType.injection },
			new AfflictionInfo { locaID = "AFFLICTION_RASH", icon = Tex("icon_rash"), healthStartMin = 0.4f, healthStartMax = 0.7f, medicationItem = ItemType.ointment },
			new AfflictionInfo { locaID = "AFFLICTION_INJURY", icon = Tex("icon_injury"), healthStartMin = 0.4f, healthStartMax = 0.7f, medicationItem = ItemType.bandage },
		};
		// Icon used when an animal has no affliction, alongside the four affliction icons above.
		data.IconNoAffliction = Tex("icon_healthy");
		data.squirrels = squirrels;
		data.skunks = skunks;
		data.marmots = marmots;
		// Adoption texts can target all animals or one type. Here one entry fits every type and
		// one fits squirrels only.
		data.adoptionTexts = new[] {
			new AdoptionRequest { animalType = AnimalType.all, locaID = "ADOPTION_1" },
			new AdoptionRequest { animalType = AnimalType.squirrel, locaID = "ADOPTION_SQUIRREL" },
		};
		data.adoptionPics = new[] { Tex("adoption_1"), Tex("adoption_2") };
		data.transporterPics = new[] { Tex("van_1"), Tex("van_2") };
		// Fixed animals with preset stats. The first one's affliction 0 selects the first
		// afflictions entry, cold, whose medicationItem is pill. The tutorial's medicine step
		// highlights that same item. Prefabs come from the arrays that BuildPrefabs returned.
		data.specialAnimals = new[] {
			new AnimalInfo { animalType = AnimalType.squirrel, name = "NAME_SPECIAL_1", prefab = squirrels[0], weight = 0.3f, wellness = 0.3f, health = 0.5f, affliction = 0 },
			new AnimalInfo { animalType = AnimalType.skunk, name = "NAME_SPECIAL_2", prefab = skunks[0], weight = 0.5f, wellness = 1f, health = 1f, affliction = -1 },
			new AnimalInfo { animalType = AnimalType.squirrel, name = "NAME_SPECIAL_3", prefab = squirrels[1], weight = 0.4f, wellness = 0.5f, health = 1f, affliction = -1 },
		};
		// Only squirrels and skunks are free. Marmot is the animal type of the store product built
		// in BuildStore.
		data.freeAnimalTypes = new[] { AnimalType.squirrel, AnimalType.skunk };
		data.numNames = 10;

		// Achievements, shop, store, inventory and tutorial are built as separate root objects.
		// Their saveIds are listed above.
		BuildCounter();
		BuildShop();
		BuildStore();
		BuildInventory(decoPrefabs);
		BuildTutorial(_tutorial);

		GameObject boxInteraction = Obj("BoxInteraction");
		boxInteraction.AddComponent<AudioSource>();
		// The tap, drag and swipe recognizers sit on the same object as BoxInteraction.
		boxInteraction.AddComponent<TapRecognizer>();
		boxInteraction.AddComponent<DragRecognizer>();
		boxInteraction.AddComponent<SwipeRecognizer>();
		BoxInteraction bi = boxInteraction.AddComponent<BoxInteraction>();
		// The spade button is 100 by 100 with a 10-pixel bottom margin.
		bi.styleBtnSpade = Style("btn_spade", 100, 100, 0, 0, 0, 10);
		bi.texSpadeFull = Tex("spade_full", 100, 100);
		bi.sndHose = Clip("hose");
		bi.sndDrag = Clip("drag");
		bi.sndDrop = Clip("drop");

		// The season is forced to Halloween with a fixed override date. The pumpkin item, tagged
		// Season.halloween in BuildInventory, belongs to this season.
		SeasonManager season = Obj("SeasonManager").AddComponent<SeasonManager>();
		season.season = Season.halloween;
		season.overrideDate = new GameTime { year = 2013, month = 10, day = 31 };
		season.useOverrideDate = true;

		// The zones come before their manager: Unity does not order Start across objects.
		Obj("DropZoneA", null, new Vector3(-5, 0, -12)).AddComponent<DropZone>().id = "meadow";
		// The second zone is scaled to half size on x and z and turned 30 degrees. This gives the
		// drop-zone code a zone that is not axis-aligned.
		GameObject zoneB = Obj("DropZoneB", null, new Vector3(6, 0, -12));
		zoneB.transform.localScale = new Vector3(0.5f, 1, 0.5f);
		zoneB.transform.rotation = Quaternion.Euler(0, 30, 0);
		zoneB.AddComponent<DropZone>().id = "pond";
		Obj("DropZoneManager").AddComponent<DropZoneManager>();

		Facebook fb = Obj("Facebook").AddComponent<Facebook>();
		fb.urlApp = "fb://page/animalpark";
		fb.urlBrowser = "https://www.facebook.com/animalpark";
		// Frame counter and click raycaster, with no settings.
		Obj("HUDFPS").AddComponent<HUDFPS>();
		Obj("ClickRayCast").AddComponent<ClickRayCast>();

		// The park
		AnimalHouse squirrelHouse = BuildHouse("Squirrel", AnimalType.squirrel, new Vector3(-9, 0, 0), 2);
		AnimalHouse skunkHouse = BuildHouse("Skunk", AnimalType.skunk, new Vector3(9, 0, 0), 2);
		AnimalHouse marmotHouse = BuildHouse("Marmot", AnimalType.marmot, new Vector3(0, 0, 9), 1);
		park.houses = new[] { squirrelHouse, skunkHouse, marmotHouse };

		// The fountain's decoID "fountain" matches the shop item that is not an inventory item. No
		// inventory entry uses that id.
		GameObject fountain = Obj("Fountain", null, new Vector3(0, 0, 3));
		Collider(fountain, new Vector3(2, 2, 2), layerClick);
		fountain.AddComponent<DecoObject>().decoID = "fountain";
		fountain.AddComponent<ClickBehaviorZoomTo>();

		// The projector sits 10 units above the origin. The Shadow object, with its mover, is
		// separate.
		GameObject projector = Obj("projector", null, new Vector3(0, 10, 0));
		projector.AddComponent<Projector>();
		Obj("Shadow").AddComponent<ShadowMover>();

		// The start pose and the sleep pose share position, pitch and field of view. Only the
		// sleep pose carries FixedCamera.
		CameraTarget start = CamTarget("CamStart", null, new Vector3(0, 20, -20), 45, 60);
		CameraTarget sleep = CamTarget("Camera_Sleep", null, new Vector3(0, 20, -20), 45, 60);
		sleep.gameObject.AddComponent<FixedCamera>();
		// The snow particles loop. Snowglobe keeps shake differences from 0.6 to 3 and emission
		// rates from 5 to 50 as increasing pairs.
		ParticleSystem snow = Obj("Snowglobe", null, new Vector3(0, 19, -18)).AddComponent<ParticleSystem>();
		snow.loop = true;
		Snowglobe globe = snow.gameObject.AddComponent<Snowglobe>();
		globe.minShakeDiff = 0.6f;
		globe.maxShakeDiff = 3f;
		globe.minEmissionRate = 5;
		globe.maxEmissionRate = 50;

		// The camera rig: CamControl moves the rig, the head tracker moves the camera inside it.
		GameObject rig = Obj("CameraRig", null, new Vector3(0, 20, -20));
		// The rig starts at the same position and 45-degree pitch as CamStart, which becomes
		// cc.startPosition.
		rig.transform.rotation = Quaternion.Euler(45, 0, 0);
		rig.AddComponent<DragRecognizer>();
		rig.AddComponent<TapRecognizer>();
		rig.AddComponent<PinchRecognizer>();
		// The camera sits at the rig's origin, so the rig's transform alone places it until the
		// head tracker offsets it. The MainCamera tag is what lets Camera.main, used by
		// Program.Find, return this camera.
		GameObject camObj = Obj("Main Camera", rig.transform, Vector3.zero);
		camObj.tag = "MainCamera";
		Camera cam = camObj.AddComponent<Camera>();
		cam.fieldOfView = 60;
		// The head tracker's look-at point is 10 units straight ahead inside the rig.
		GameObject lookat = Obj("HeadLookat", rig.transform, new Vector3(0, 0, 10));
		camObj.AddComponent<HeadTracker>().lookat = lookat;
		camObj.AddComponent<ScreenshotTool>();
		// CamControl is added after the camera exists so that cc.cam can be filled in the same
		// pass.
		CamControl cc = rig.AddComponent<CamControl>();
		cc.cam = cam;
		// As a Rect, the move range spans -15 to 15 on its first axis and -30 to -10 on its
		// second. The height range is 8 to 30. The rig's start of x 0, height 20 and z -20 lies
		// inside both.
		cc.moveRect = new Rect(-15, -30, 30, 20);
		cc.moveHeight = new Vector2(8, 30);
		cc.startPosition = start;
	}

	/// <summary>
	/// The effect prefab starts playing at build time. ParticleInstanceAutoDestroy is attached to
	/// remove each instance.
	/// </summary>
	static GameObject ParticleEffectPrefab(string _name)
	{
		GameObject g = Prefab(_name);
		g.AddComponent<ParticleSystem>().Play();
		g.AddComponent<ParticleInstanceAutoDestroy>();
		return g;
	}

	#region HUD
	/// <summary>
	/// Every popup shares an empty offset, fade speed 3 and background alpha 0.6. Only the type,
	/// size, anchor, fade direction and styles differ.
	/// </summary>
	static PopupInfo Popup(PopupType _type, Vector2 _size, TextAnchor _anchor, Direction _fade, params PopupStyle[] _styles)
	{
		return new PopupInfo { type = _type, size = _size, offset = new RectOffset(), anchor = _anchor, fadeDirection = _fade, fadeSpeed = 3, alphaBg = 0.6f, styles = _styles };
	}

	/// <summary>
	/// Couples a GUIStyle, built with Style's margin order, with the anchor it is placed by inside
	/// the popup.
	/// </summary>
	static PopupStyle PS(string _name, float _w, float _h, TextAnchor _anchor, int _left = 0, int _top = 0, int _right = 0, int _bottom = 0)
	{
		return new PopupStyle { style = Style(_name, _w, _h, _left, _top, _right, _bottom), anchor = _anchor };
	}

	static void BuildHud()
	{
		// The HUD object also carries the AudioSource for the music clip.
		GameObject hudObj = Obj("HUD");
		AudioSource music = hudObj.AddComponent<AudioSource>();
		HUD hud = hudObj.AddComponent<HUD>();
		hud.startLogoDuration = 2;
		hud.startLogoFadeDuration = 0.5f;
		hud.music = Clip("music");
		hud.styleLogo = Style("logo", 200, 100, 10, 10);
		hud.styleProgressBG = Style("progress_bg", 300, 60, 10, 10);
		hud.styleProgress = Style("progress", 200, 20, 70, 30);
		hud.texProgressBar = Tex("progress_bar", 200, 20);
		hud.styleLevel = Style("level", 50, 40, 10, 10);
		hud.styleMoney = Style("money", 90, 20, 200, 5);
		hud.styleBtnPlay = Style("btn_play", 200, 100);
		hud.styleTimeBG = Style("time_bg", 200, 60);
		hud.styleDay = Style("day", 200, 30, 0, 15);
		hud.styleBtnFinishDay = Style("btn_clockout", 120, 50, 0, 5);
		hud.texSun = Tex("sun", 20, 20);
		hud.sunMoveCenter = new Vector2(100, 40);
		hud.sunMoveScaling = new Vector2(80, 30);
		hud.styleBtnMap = Style("btn_map", 80, 80, 0, 0, 10, 10);
		hud.styleBtnBack = Style("btn_back", 70, 70, 10, 250, 10);
		hud.styleBtnShop = Style("btn_shop", 70, 70, 10, 10);
		hud.styleShopMarker = Style("shop_marker", 24, 24, 50, 0);
		hud.styleBtnStore = Style("btn_store", 70, 70, 0, 10, 100);
		hud.styleStoreMarker = Style("store_marker", 24, 24);
		hud.styleBtnAchievements = Style("btn_achievements", 70, 70, 10, 90);
		hud.styleAchievementsMarker = Style("achievements_marker", 24, 24, 50, 0);
		hud.styleBtnTutor = Style("btn_tutor", 80, 80, 10, 0, 0, 10);
		hud.styleBtnTruck = Style("btn_truck", 100, 70, 10, 150);
		hud.styleBtnZoo = Style("btn_zoo", 100, 70, 10, 230);
		hud.texBgPopup = Tex("popup_bg", 4, 4);

		// (-1, -1) is the size given to the popups called full here: deco shop, achievements,
		// store and clockout.
		Vector2 full = new Vector2(-1, -1);
		// One entry per popup type used. The styles within each entry keep the order given, so
		// changing that order changes which style each slot gets.
		hud.popups = new[] {
			Popup(PopupType.animalStats, new Vector2(600, 500), TextAnchor.MiddleCenter, Direction.top,
				PS("stats_bg", 600, 500, TextAnchor.UpperLeft), PS("stats_name", 300, 40, TextAnchor.UpperLeft, 20, 20), PS("stats_thumb", 20, 20, TextAnchor.UpperLeft),
				PS("stats_weight", 300, 20, TextAnchor.UpperLeft, 150, 100), PS("stats_wellness", 300, 20, TextAnchor.UpperLeft, 150, 140),
				PS("stats_health", 300, 20, TextAnchor.UpperLeft, 150, 180), PS("stats_condition", 300, 20, TextAnchor.UpperLeft, 150, 220),
				PS("stats_close", 60, 60, TextAnchor.UpperRight, 0, 10, 10), PS("stats_type", 64, 64, TextAnchor.UpperLeft, 20, 100),
				PS("stats_portrait", 100, 100, TextAnchor.UpperRight, 0, 80, 20), PS("stats_affliction_icon", 64, 64, TextAnchor.UpperLeft, 20, 300),
				PS("stats_affliction", 300, 30, TextAnchor.UpperLeft, 150, 300), PS("stats_affliction_state", 300, 30, TextAnchor.UpperLeft, 150, 340)),
			Popup(PopupType.adoption, new Vector2(600, 400), TextAnchor.MiddleCenter, Direction.top,
				PS("adoption_text", 500, 150, TextAnchor.UpperLeft, 50, 50), PS("adoption_close", 60, 60, TextAnchor.UpperRight, 0, 10, 10),
				PS("adoption_yes", 120, 60, TextAnchor.LowerLeft, 100, 0, 0, 30), PS("adoption_no", 120, 60, TextAnchor.LowerRight, 0, 0, 100, 30),
				PS("adoption_pic", 100, 100, TextAnchor.UpperLeft, 10, 10)),
			Popup(PopupType.decoShop, full, TextAnchor.UpperLeft, Direction.left, ShopStyles("shop")),
			Popup(PopupType.decoShopPopup, new Vector2(400, 300), TextAnchor.MiddleCenter, Direction.alpha, PS("shop_popup", 400, 300, TextAnchor.UpperLeft)),
			Popup(PopupType.achievements, full, TextAnchor.UpperLeft, Direction.left, ShopStyles("achievements")),
			Popup(PopupType.tutor, new Vector2(500, 200), TextAnchor.LowerCenter, Direction.bottom,
				PS("tutor_text", 400, 150, TextAnchor.UpperLeft, 20, 20), PS("tutor_pic", 100, 100, TextAnchor.UpperRight, 0, 10, 10),
				PS("tutor_close", 60, 60, TextAnchor.LowerRight, 0, 0, 10, 10)),
			Popup(PopupType.store, full, TextAnchor.UpperLeft, Direction.left,
				PS("store_bg", 0, 0, TextAnchor.UpperLeft), PS("store_header", 300, 60, TextAnchor.UpperCenter, 0, 10), PS("store_close", 60, 60, TextAnchor.UpperRight, 0, 10, 10),
				PS("store_restore", 150, 50, TextAnchor.LowerLeft, 20, 0, 0, 20), PS("store_offline", 300, 50, TextAnchor.LowerCenter, 0, 0, 0, 20)),
			Popup(PopupType.box_store, new Vector2(600, 400), TextAnchor.MiddleCenter, Direction.top,
				PS("box_store_title", 500, 50, TextAnchor.UpperLeft, 50, 20), PS("box_store_icon", 100, 100, TextAnchor.UpperLeft, 50, 80),
				PS("box_store_close", 60, 60, TextAnchor.UpperRight, 0, 10, 10), PS("box_store_desc", 400, 100, TextAnchor.UpperLeft, 170, 80),
				PS("box_store_buy", 200, 60, TextAnchor.LowerCenter, 0, 0, 0, 30), PS("box_store_price", 200, 60, TextAnchor.LowerCenter, 0, 0, 0, 30)),
			Popup(PopupType.clockout, full, TextAnchor.UpperLeft, Direction.alpha, PS("clockout", 400, 300, TextAnchor.MiddleCenter)),
			Popup(PopupType.map, new Vector2(800, 600), TextAnchor.MiddleCenter, Direction.bottom,
				PS("map", 780, 580, TextAnchor.UpperLeft, 10, 10), PS("map_close", 60, 60, TextAnchor.UpperRight, 0, 10, 10)),
		};
	}

	/// <summary>
	/// The deco shop and achievements popups share this five-style layout, differing only by name
	/// prefix. For example, "shop" yields shop_bg, shop_header, shop_close, shop_money and
	/// shop_coin.
	/// </summary>
	static PopupStyle[] ShopStyles(string _prefix)
	{
		return new[] {
			PS(_prefix + "_bg", 0, 0, TextAnchor.UpperLeft), PS(_prefix + "_header", 300, 60, TextAnchor.UpperCenter, 0, 10),
			PS(_prefix + "_close", 60, 60, TextAnchor.UpperRight, 0, 10, 10), PS(_prefix + "_money", 150, 40, TextAnchor.UpperLeft, 120, 20),
			PS(_prefix + "_coin", 40, 40, TextAnchor.UpperLeft, 70, 20),
		};
	}
	#endregion

	#region Achievements, shop, store
	static void BuildCounter()
	{
		// Besides counting actions, this object holds a drag recognizer and plays the achievement
		// sound.
		GameObject g = Obj("ActionCounter");
		g.AddComponent<AudioSource>();
		g.AddComponent<DragRecognizer>();
		ActionCounter counter = g.AddComponent<ActionCounter>();
		counter.saveId = 4;
		// XP granted per action type. enterBox and leaveBox get no XP entry, though enterBox
		// drives an achievement and leaveBox ends a tutorial step.
		counter.actions = new[] {
			new ActionInfo { type = ActionType.animalAccepted, xp = 20 }, new ActionInfo { type = ActionType.animalAdopted, xp = 30 },
			new ActionInfo { type = ActionType.giveFood, xp = 5 }, new ActionInfo { type = ActionType.giveWater, xp = 5 },
			new ActionInfo { type = ActionType.giveLitter, xp = 5 }, new ActionInfo { type = ActionType.giveSnack, xp = 3 },
			new ActionInfo { type = ActionType.giveMedication, xp = 10 }, new ActionInfo { type = ActionType.strokeAnimal, xp = 2 },
			new ActionInfo { type = ActionType.tapAnimal, xp = 1 }, new ActionInfo { type = ActionType.sweepBox, xp = 5 },
			new ActionInfo { type = ActionType.cleanBox, xp = 10 }, new ActionInfo { type = ActionType.finishedDay, xp = 10 },
			new ActionInfo { type = ActionType.buyDeco, xp = 5 }, new ActionInfo { type = ActionType.giveDeco, xp = 5 },
		};
		// Each achievement lists count thresholds in rising order with a reward for each. For
		// example, feeding once pays 50 and five times pays 100. ACH_DAYS uses AnimalType.none
		// because finishing a day involves no animal.
		counter.achievements = new[] {
			new AchievementInfo { loca = "ACH_VISIT", action = ActionType.enterBox, animal = AnimalType.all, counts = new[] { new AchievementCount { count = 1, reward = 100 }, new AchievementCount { count = 10, reward = 200 } } },
			new AchievementInfo { loca = "ACH_FEED", action = ActionType.giveFood, animal = AnimalType.all, counts = new[] { new AchievementCount { count = 1, reward = 50 }, new AchievementCount { count = 5, reward = 100 } } },
			new AchievementInfo { loca = "ACH_ADOPT", action = ActionType.animalAdopted, animal = AnimalType.all, counts = new[] { new AchievementCount { count = 1, reward = 150 } } },
			new AchievementInfo { loca = "ACH_DAYS", action = ActionType.finishedDay, animal = AnimalType.none, counts = new[] { new AchievementCount { count = 1, reward = 20 }, new AchievementCount { count = 3, reward = 60 } } },
		};
		// Gold per adopted animal type: 100 for squirrel, 120 for skunk, 150 for marmot.
		counter.adoptionGold = new[] { new AdoptionGold { animal = AnimalType.squirrel, gold = 100 }, new AdoptionGold { animal = AnimalType.skunk, gold = 120 }, new AdoptionGold { animal = AnimalType.marmot, gold = 150 } };
		// Three row backgrounds, one for each achievement state: open, claimable and claimed.
		counter.stylesBG = new[] { Style("ach_open", 600, 80, 0, 100, 0, 10), Style("ach_claim", 600, 80, 0, 100, 0, 10), Style("ach_claimed", 600, 80, 0, 100, 0, 10) };
		counter.styleMoney = Style("ach_money", 100, 40, 480, 20);
		counter.styleTitle = Style("ach_title", 400, 30, 20, 5);
		counter.soundAchievement = Clip("achievement");
	}

	static void BuildShop()
	{
		GameObject g = Obj("DecoShop");
		g.AddComponent<DragRecognizer>();
		DecoShop shop = g.AddComponent<DecoShop>();
		shop.saveId = 5;
		// Shop item ids match the keys of the deco prefab dictionary and the inventory ids. The
		// three items with inventoryItem true (toy, nutbowl, burrow) are the ones marked not free
		// in BuildInventory. The statue needs level 3, and the other items level 1.
		shop.categories = new[] {
			new DecoCategory { type = AnimalType.none, texTab = Tex("tab_park"), texTabH = Tex("tab_park_h"), items = new[] {
				new DecoShopItem { id = "fountain", icon = Tex("shop_fountain"), costs = 50, inventoryItem = false, level = 1 },
				new DecoShopItem { id = "toy", icon = Tex("shop_toy"), costs = 30, inventoryItem = true, level = 1 },
				new DecoShopItem { id = "statue", icon = Tex("shop_statue"), costs = 100, inventoryItem = false, level = 3 },
			} },
			new DecoCategory { type = AnimalType.squirrel, texTab = Tex("tab_squirrel"), texTabH = Tex("tab_squirrel_h"), items = new[] {
				new DecoShopItem { id = "nutbowl", icon = Tex("shop_nutbowl"), costs = 20, inventoryItem = true, level = 1 },
			} },
			new DecoCategory { type = AnimalType.marmot, texTab = Tex("tab_marmot"), texTabH = Tex("tab_marmot_h"), items = new[] {
				new DecoShopItem { id = "burrow", icon = Tex("shop_burrow"), costs = 40, inventoryItem = true, level = 1 },
			} },
		};
		shop.styleBanner = Style("shop_banner", 600, 150, 0, 80, 0, 10);
		shop.styleTab = Style("shop_tab", 100, 100, 0, 0, 10, 10);
		shop.styleItem = Style("shop_item", 200, 150, 0, 0, 20, 20);
		shop.styleBought = Style("shop_bought", 60, 60, 130, 80);
		shop.styleLocked = Style("shop_locked", 60, 60, 70, 40);
		shop.styleCoin = Style("shop_coin", 30, 30, 10, 110);
		shop.styleCosts = Style("shop_costs", 80, 30, 45, 110);
		shop.styleLevel = Style("shop_level", 40, 30, 80, 100);
		shop.stylePopupConfirm = Style("confirm_popup", 500, 300);
		shop.styleWndConfirm = Style("confirm_wnd", 500, 300);
		shop.styleBtnConfirmYes = Style("confirm_yes", 120, 60, 0, 0, 40, 30);
		shop.styleBtnConfirmNo = Style("confirm_no", 120, 60, 0, 0, 340, 30);
		shop.styleConfirmPreview = Style("confirm_preview", 120, 120, 40, 60);
		shop.styleConfirmCosts = Style("confirm_costs", 100, 40, 200, 100);
		shop.styleConfirmCoin = Style("confirm_coin", 40, 40, 300, 100);
		shop.texBuyBG = Tex("buy_bg", 4, 4);
	}

	static void BuildStore()
	{
		GameObject g = Obj("Store");
		g.AddComponent<DragRecognizer>();
		// The purchasable product is a child object holding a StoreItemEx. ItemStore lists it by
		// GameObject in AvailableItems.
		ItemStore itemStore = g.AddComponent<ItemStore>();
		itemStore.googleBillingFull = "public-key";
		GameObject product = Obj("product_marmot", g.transform, Vector3.zero);
		StoreItemEx p = product.AddComponent<StoreItemEx>();
		p.googleSKU = "animal_marmot";
		p.NameLocaId = "STORE_MARMOT_TITLE";
		p.DescriptionLocaId = "STORE_MARMOT_DESC";
		p.priceLocaId = "STORE_MARMOT_PRICE";
		p.Icon = Tex("store_marmot");
		// The product unlocks the marmot, the one type missing from freeAnimalTypes.
		p.animalType = AnimalType.marmot;
		itemStore.AvailableItems = new List<GameObject> { product };
		// Store is added to the same object after ItemStore and keeps its own saveId and row
		// styles.
		Store store = g.AddComponent<Store>();
		store.saveId = 6;
		store.styleGroup = Style("store_row", 600, 120, 0, 100, 0, 10);
		store.styleFrame = Style("store_frame", 600, 120);
		store.styleIcon = Style("store_icon", 100, 100, 10, 10);
		store.styleBought = Style("store_bought", 60, 60, 500, 30);
		store.styleButton = Style("store_buy", 150, 60, 420, 30);
		store.styleButtonInactive = Style("store_buy_inactive", 150, 60, 420, 30);
		store.styleOffline = Style("store_offline_row", 300, 40);
	}
	#endregion

	#region Inventory and tutorial
	/// <summary>
	/// An item without listed animals gets { AnimalType.all }. For example, Item("food", …) fits
	/// every animal, while "snack" keeps squirrel and skunk. Each item gets its own drop clip named
	/// "drop_" plus its id.
	/// </summary>
	static ItemData Item(string _id, ItemType _type, Inventory.ItemTab _tab, params AnimalType[] _animals)
	{
		return new ItemData { id = _id, type = _type, tab = _tab, animals = _animals.Length > 0 ? _animals : new[] { AnimalType.all }, soundDrop = Clip("drop_" + _id) };
	}

	static void BuildInventory(Dictionary<string, GameObject> _decos)
	{
		GameObject g = Obj("Inventory");
		g.AddComponent<AudioSource>();
		g.AddComponent<DragRecognizer>();
		Inventory inv = g.AddComponent<Inventory>();
		inv.saveId = 7;
		// The list is grouped by tab: standard care items, then medicine, then deco. The deco ids
		// match the prefab dictionary.
		List<ItemData> items = new List<ItemData> {
			Item("food", ItemType.food, Inventory.ItemTab.std), Item("water", ItemType.water, Inventory.ItemTab.std),
			Item("litter", ItemType.litter, Inventory.ItemTab.std),
			Item("snack", ItemType.snack, Inventory.ItemTab.std, AnimalType.squirrel, AnimalType.skunk),
			Item("hose", ItemType.hose, Inventory.ItemTab.std), Item("broom", ItemType.broom, Inventory.ItemTab.std),
			Item("sponge", ItemType.sponge, Inventory.ItemTab.med), Item("injection", ItemType.injection, Inventory.ItemTab.med),
			Item("ointment", ItemType.ointment, Inventory.ItemTab.med), Item("pill", ItemType.pill, Inventory.ItemTab.med),
			Item("bandage", ItemType.bandage, Inventory.ItemTab.med),
			Item("bowl", ItemType.deco_food, Inventory.ItemTab.deco), Item("trough", ItemType.deco_water, Inventory.ItemTab.deco),
			Item("bed", ItemType.deco_sleep, Inventory.ItemTab.deco), Item("toy", ItemType.deco_std, Inventory.ItemTab.deco),
			Item("nutbowl", ItemType.deco_food, Inventory.ItemTab.deco, AnimalType.squirrel),
			Item("burrow", ItemType.deco_sleep, Inventory.ItemTab.deco, AnimalType.marmot),
			Item("pumpkin", ItemType.deco_std, Inventory.ItemTab.deco), Item("easteregg", ItemType.deco_std, Inventory.ItemTab.deco),
		};
		foreach (ItemData i in items)
		{
			// Each of the eight deco-tab ids has a prefab in the dictionary, so all deco items get
			// one. Standard and medicine items keep none.
			if (_decos.ContainsKey(i.id)) i.prefab = _decos[i.id];
			// Every item gets a sprite covering the whole of a default 64 by 64 blank texture,
			// pivoted at its centre.
			i.sprite = Sprite.Create(Tex("item_" + i.id), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		}
		// List.Find returns null when no id matches, so each id named in these lines must exist in
		// the list above, or the assignment throws.
		items.Find(i => i.id == "snack").weightBonus = 0.1f;
		items.Find(i => i.id == "snack").wellnessBonus = 0.2f;
		// All five medicine items give a full health bonus of 1.
		foreach (string med in new[] { "sponge", "injection", "ointment", "pill", "bandage" }) items.Find(i => i.id == med).healthBonus = 1f;
		// These three are the inventory items sold in DecoShop, so they are the ones marked not
		// free.
		foreach (string bought in new[] { "toy", "nutbowl", "burrow" }) items.Find(i => i.id == bought).free = false;
		// Pumpkin belongs to the Halloween season set on SeasonManager above. The Easter egg
		// belongs to Easter.
		items.Find(i => i.id == "pumpkin").season = Season.halloween;
		items.Find(i => i.id == "easteregg").season = Season.easter;
		inv.items = items;
		InventoryStyles(inv);
	}

	static void InventoryStyles(Inventory _inv)
	{
		// The bar has width 0 and height 110 with 100-pixel side margins. Its texture therefore
		// comes out 1 by 110, according to Style's minimum size.
		_inv.styleBar = Style("inventory_bar", 0, 110, 100, 0, 100, 0);
		_inv.styleItem = Style("inventory_item", 80, 80, 80, 15, 10);
		_inv.styleTabStd = Style("tab_std", 60, 30, 5, 5);
		_inv.styleTabMed = Style("tab_med", 60, 30, 5, 40);
		_inv.styleTabDeco = Style("tab_deco", 60, 30, 5, 75);
		_inv.styleInUse = Style("item_in_use", 24, 24, 56, 0);
		_inv.styleHighlight = Style("item_highlight", 0, 0);
	}

	/// <summary>
	/// Every step gets a popup delay of 1, and the tutorial box flag is off unless _inBox is
	/// passed.
	/// </summary>
	static TutState Step(ActionType _required, string _loca, TutorialAction _action = TutorialAction.none, TutorialTarget _target = TutorialTarget.none, bool _inBox = false)
	{
		return new TutState { requiredAction = _required, loca = _loca, tutorialAction = _action, target = _target, inTutorialBox = _inBox, popupDelay = 1, highlightedItem = "" };
	}

	// A short tutorial: welcome, a special van, care of its animal, the back button, a forced
	// adoption request and the end. With --no-tutorial the list is empty and a new game starts in
	// free play.
	static void BuildTutorial(bool _tutorial)
	{
		GameObject g = Obj("Tutorial");
		// The Tutorial component and its saveId exist even without the tutorial. Only the step
		// list stays empty.
		Tutorial tut = g.AddComponent<Tutorial>();
		tut.saveId = 8;
		tut.stylePointer = Style("tutorial_pointer", 60, 60);
		tut.steps = new List<TutState>();
		if (!_tutorial) return;
		// A single particle system, used only by the deco step.
		ParticleSystem fx = Particles("TutorialFx", g.transform, Vector3.zero);
		// The three in-box care steps each open an inventory tab and highlight one item: bowl on
		// deco, food on std and pill on med. Each ends on its matching action.
		TutState deco = Step(ActionType.giveDeco, "TUT_DECO", TutorialAction.none, TutorialTarget.none, true);
		deco.inventoryTab = Inventory.ItemTab.deco;
		deco.highlightedItem = "bowl";
		deco.particles = fx;
		TutState food = Step(ActionType.giveFood, "TUT_FOOD", TutorialAction.none, TutorialTarget.tabFood, true);
		food.inventoryTab = Inventory.ItemTab.std;
		food.highlightedItem = "food";
		TutState med = Step(ActionType.giveMedication, "TUT_MEDICINE", TutorialAction.none, TutorialTarget.none, true);
		med.inventoryTab = Inventory.ItemTab.med;
		med.highlightedItem = "pill";
		// The back step enables the back button and waits for leaveBox.
		TutState back = Step(ActionType.leaveBox, "TUT_BACK", TutorialAction.none, TutorialTarget.btnBack, true);
		back.btnBackActive = true;
		// Steps run in list order, and each waits for its requiredAction. The van step starts the
		// first transporter and ends when the animal stats are closed. The last step requires
		// undef and carries endTutorial.
		tut.steps.AddRange(new[] {
			Step(ActionType.closeTutor, "TUT_WELCOME"),
			Step(ActionType.closeAnimalStats, "TUT_VAN", TutorialAction.startFirstTransporter, TutorialTarget.btnTransporter),
			deco, food, med, back,
			Step(ActionType.animalAdopted, "TUT_ADOPTION", TutorialAction.forceRequestSquirrel, TutorialTarget.btnZoo),
			Step(ActionType.undef, "TUT_END", TutorialAction.endTutorial),
		});
	}
	#endregion

	#region Prefabs
	/// <summary>
	/// An animal's click collider on layerClick and its item box on the item layer are both 1 unit
	/// tall and raised by 0.5. The item box is slightly larger (1.2) than the click collider.
	/// </summary>
	static GameObject AnimalPrefab(string _name, AnimalType _type)
	{
		GameObject g = Prefab(_name);
		// Collider returns the BoxCollider, so its centre is set in the same statement.
		Collider(g, new Vector3(1, 1, 1), layerClick).center = new Vector3(0, 0.5f, 0);
		Animal a = g.AddComponent<Animal>();
		a.type = _type;
		a.moveSpeed = 1.5f;
		a.renderer = Visual(g);
		// Separate clean and dirty materials, with the renderer from Visual as the one shown.
		a.matClean = new Material() { name = "clean" };
		a.matDirty = new Material() { name = "dirty" };
		a.picAnimalType = Tex("type_" + _name);
		a.portrait = Tex("portrait_" + _name);
		a.bandages = Obj("Bandages", g.transform, Vector3.zero);
		GameObject itemBox = Obj("ItemBox", g.transform, Vector3.zero);
		a.itemBox = Collider(itemBox, new Vector3(1.2f, 1.2f, 1.2f), layerItem);
		a.itemBox.center = new Vector3(0, 0.5f, 0);
		// All four effect systems sit one unit above the animal's origin.
		a.particleOnItemDrag = Particles("ItemDragFx", g.transform, Vector3.up);
		a.particlesOnStroke = Particles("StrokeFx", g.transform, Vector3.up);
		a.particlesOnHappy = Particles("HappyFx", g.transform, Vector3.up);
		a.particlesOnHeal = Particles("HealFx", g.transform, Vector3.up);
		Animator anim = g.GetComponent<Animator>();
		// An action clip plays once the walk has ended, then reports its end.
		for (int i = 0; i <= 9; i++) anim.AddClip("moving=false&action=" + i, 3f, i >= 1 && i <= 3 ? "OnIdleFinished" : "OnActionFinished");
		// The entry clip lasts 2 seconds and reports idle end.
		anim.AddClip("entry", 2f, "OnIdleFinished");
		anim.AddClip("touch", 1f, "OnActionFinished");
		anim.AddClip("feed", 1f, "OnActionFinished");
		anim.AddClip("wrong_item", 1f, "OnActionFinished");
		// Two more "touch" entries add a happy event and a hearts effect halfway through the
		// one-second clip. The argument "fx_hearts" must match the Game's effect prefab name.
		anim.AddClip("touch", 0.5f, "OnHappy");
		anim.AddClip("touch", 0.5f, "StartParticleEffect", "fx_hearts");
		return g;
	}

	/// <summary>
	/// The deco prefab adds its own Animator, AudioSource and AnimationEvents. Its BoxPosition
	/// action tells which animal action the deco serves.
	/// </summary>
	static GameObject DecoPrefab(string _name, AnimalActionType _action)
	{
		GameObject g = Prefab(_name);
		Visual(g);
		g.AddComponent<Animator>();
		g.AddComponent<AudioSource>();
		g.AddComponent<AnimationEvents>();
		BoxPosition pos = g.AddComponent<BoxPosition>();
		pos.action = _action;
		pos.particlesOnPlacing = Particles("PlacingFx", g.transform, Vector3.zero);
		return g;
	}

	static void BuildPrefabs(out GameObject _van, out GameObject[] _squirrels, out GameObject[] _skunks, out GameObject[] _marmots, out Dictionary<string, GameObject> _decos)
	{
		_van = Prefab("Van");
		// The van prefab is placed at z -7, in front of the park's centre.
		_van.transform.position = new Vector3(0, 0, -7);
		Collider(_van, new Vector3(4, 2, 2), layerClick).center = new Vector3(0, 1, 0);
		AnimalDelivery delivery = _van.AddComponent<AnimalDelivery>();
		// The van camera sits 5 up and 7 behind, pitched 30 degrees with field of view 50.
		delivery.camTarget = CamTarget("VanCam", _van.transform, new Vector3(0, 5, -7), 30, 50);
		delivery.particles = Particles("VanDust", _van.transform, Vector3.zero);
		Animator vanAnim = _van.AddComponent<Animator>();
		// "start" and "start_instant" both fire OnArrival, after 3 and 0.1 seconds. The instant
		// variant only shortens the wait.
		vanAnim.AddClip("start", 3f, "OnArrival");
		vanAnim.AddClip("start_instant", 0.1f, "OnArrival");
		vanAnim.AddClip("open", 1f, "OnOpened");
		vanAnim.AddClip("leave", 2f, "OnLeft");

		// Two squirrel prefabs, so specialAnimals can use squirrels[0] and squirrels[1]. Skunks
		// and marmots have one each.
		_squirrels = new[] { AnimalPrefab("Squirrel", AnimalType.squirrel), AnimalPrefab("SquirrelRed", AnimalType.squirrel) };
		_skunks = new[] { AnimalPrefab("Skunk", AnimalType.skunk) };
		_marmots = new[] { AnimalPrefab("Marmot", AnimalType.marmot) };

		// Keys are inventory ids. Food and sleep decos each have two variants, and the three
		// seasonal or special decos map to special1 to special3.
		_decos = new Dictionary<string, GameObject> {
			{ "bowl", DecoPrefab("Bowl", AnimalActionType.eat) }, { "nutbowl", DecoPrefab("NutBowl", AnimalActionType.eat) },
			{ "trough", DecoPrefab("Trough", AnimalActionType.drink) }, { "bed", DecoPrefab("Bed", AnimalActionType.sleep) },
			{ "burrow", DecoPrefab("Burrow", AnimalActionType.sleep) }, { "toy", DecoPrefab("Toy", AnimalActionType.special1) },
			{ "pumpkin", DecoPrefab("Pumpkin", AnimalActionType.special2) }, { "easteregg", DecoPrefab("EasterEgg", AnimalActionType.special3) },
		};
	}
	#endregion

	#region Park
	/// <summary>
	/// Builds one piece of box equipment: a visual with a click-layer collider, plus a slightly
	/// larger item-receiving box child on the item layer. It also adds the effect and marker
	/// children shown while an item is dragged.
	/// </summary>
	static BoxEquipment Equipment(string _name, Transform _box, Vector3 _local, BoxEquipmentType _type, int _layer)
	{
		GameObject g = Obj(_name, _box, _local);
		Visual(g);
		BoxEquipment e = g.AddComponent<BoxEquipment>();
		Collider(g, new Vector3(1, 0.6f, 1), _layer);
		e.type = _type;
		e.itemBox = Collider(Obj(_name + "_ItemBox", g.transform, Vector3.zero), new Vector3(1.2f, 1, 1.2f), layerItem);
		e.particleOnItemDrag = Particles(_name + "_DragFx", g.transform, Vector3.up);
		e.objectOnItemDrag = Obj(_name + "_DragMark", g.transform, Vector3.zero);
		return e;
	}

	/// <summary>
	/// Each house holds its boxes under a content object. Every box gets three camera poses, a
	/// ready spot, two idle spots, five pieces of equipment, two litter piles, a bucket, two dirt
	/// patches, a clipboard and a hidden hose.
	/// </summary>
	static AnimalHouse BuildHouse(string _name, AnimalType _type, Vector3 _pos, int _numBoxes)
	{
		GameObject houseObj = Obj(_name + "House", null, _pos);
		AnimalHouse house = houseObj.AddComponent<AnimalHouse>();
		house.animalType = _type;
		house.contentObject = Obj(_name + "Content", houseObj.transform, Vector3.zero);
		house.boxes = new AnimalBox[_numBoxes];
		for (int j = 0; j < _numBoxes; j++)
		{
			// Box names run from 1. For example, the second squirrel box is "SquirrelBox2", and
			// its children take that prefix.
			string n = _name + "Box" + (j + 1);
			// Box 1 is on the right: ParkManager's "left" neighbour is the next index.
			GameObject b = Obj(n, house.contentObject.transform, new Vector3(_numBoxes == 1 ? 0 : (j == 0 ? 3 : -3), 0, 0));
			// The box collider is 5 by 3 by 5 and lifted 1.5, so it stands on the ground plane.
			Collider(b, new Vector3(5, 3, 5), layerClick).center = new Vector3(0, 1.5f, 0);
			AnimalBox box = b.AddComponent<AnimalBox>();
			box.animalType = _type;
			// The three camera poses sit at rising distances: stroke close at 3 up, normal at 6
			// up, leave at 15 up.
			box.camPosition = CamTarget(n + "_Cam", b.transform, new Vector3(0, 6, -7), 40, 50);
			box.camStrokePosition = CamTarget(n + "_StrokeCam", b.transform, new Vector3(0, 3, -3.5f), 35, 50);
			box.camPositionLeave = CamTarget(n + "_LeaveCam", b.transform, new Vector3(0, 15, -18), 45, 60);
			// The ready spot lies one unit towards the front of the box.
			GameObject ready = Obj(n + "_Ready", b.transform, new Vector3(0, 0, -1));
			box.readyPosition = ready.AddComponent<BoxPosition>();
			box.readyPosition.action = AnimalActionType.ready;
			Obj(n + "_Spot1", b.transform, new Vector3(-1.2f, 0, 0.5f)).AddComponent<BoxPosition>().action = AnimalActionType.idle;
			Obj(n + "_Spot2", b.transform, new Vector3(1.2f, 0, 0.5f)).AddComponent<BoxPosition>().action = AnimalActionType.idle;

			// Litter is built before the equipment list so that its Animator and piles can be
			// attached. It then appears as the third equipment entry.
			BoxEquipment litter = Equipment(n + "_Litter", b.transform, new Vector3(0.8f, 0.3f, 1.8f), BoxEquipmentType.litter, layerClick);
			litter.gameObject.AddComponent<Animator>();
			// The piles sit on layerLitter, apart from the click layer their parent uses.
			box.litterPiles = new LitterPile[2];
			for (int k = 0; k < 2; k++)
			{
				GameObject pile = Obj(n + "_Pile" + (k + 1), litter.transform, new Vector3(k == 0 ? -0.25f : 0.25f, 0.2f, 0));
				Visual(pile);
				Collider(pile, new Vector3(0.45f, 0.3f, 0.45f), layerLitter);
				box.litterPiles[k] = pile.AddComponent<LitterPile>();
			}
			// Equipment order is food, water, litter, sleep, deco.
			box.equipments = new[] {
				Equipment(n + "_Food", b.transform, new Vector3(-1.8f, 0.3f, 1.8f), BoxEquipmentType.food, layerClick),
				Equipment(n + "_Water", b.transform, new Vector3(-0.6f, 0.3f, 1.8f), BoxEquipmentType.water, layerClick),
				litter,
				Equipment(n + "_Sleep", b.transform, new Vector3(1.9f, 0.3f, 0.4f), BoxEquipmentType.sleep, layerClick),
				Equipment(n + "_Deco", b.transform, new Vector3(-1.9f, 0.3f, 0.4f), BoxEquipmentType.deco, layerClick),
			};
			// The bucket is built by hand, not through Equipment. Its collider is on the item
			// layer, and it has no item-box child or drag effects.
			GameObject bucket = Obj(n + "_Bucket", b.transform, new Vector3(2.2f, 0.4f, -1.2f));
			Visual(bucket);
			box.trashBucket = bucket.AddComponent<BoxEquipment>();
			box.trashBucket.type = BoxEquipmentType.bucket;
			Collider(bucket, new Vector3(0.9f, 0.8f, 0.9f), layerItem);
			bucket.AddComponent<Animator>();
			// The two dirt patches lie 0.02 above the floor with thin colliders on layerDirt.
			box.dirt = new BoxDirt[2];
			for (int k = 0; k < 2; k++)
			{
				GameObject dirt = Obj(n + "_Dirt" + (k + 1), b.transform, new Vector3(k == 0 ? -1 : 0.6f, 0.02f, k == 0 ? -0.2f : -1.2f));
				Visual(dirt);
				Collider(dirt, new Vector3(1.2f, 0.1f, 1.2f), layerDirt);
				box.dirt[k] = dirt.AddComponent<BoxDirt>();
			}
			// The clipboard is clickable.
			box.clipboard = Obj(n + "_Clipboard", b.transform, new Vector3(2.3f, 1, -2.2f));
			Collider(box.clipboard, new Vector3(0.6f, 0.8f, 0.2f), layerClick);
			GameObject hose = Obj(n + "_Hose", b.transform, new Vector3(-2.3f, 1, -2.2f));
			box.waterHose = hose.AddComponent<WaterHose>();
			box.waterHose.water = Particles(n + "_HoseWater", hose.transform, Vector3.forward);
			// The hose is deactivated only after its WaterHose and water particles are attached,
			// so they exist but stay off.
			hose.SetActive(false);
			house.boxes[j] = box;
		}
		return house;
	}
	#endregion
}
