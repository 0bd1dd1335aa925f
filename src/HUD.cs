/*
 * Draws and runs the game's heads-up interface with Unity's immediate-mode GUI. It shows a start
 * logo that shrinks into its corner, a sliding top bar with progress, money and level, a button
 * group, a day clock with a moving sun, a play button and a queue of popups. One instance lives in
 * a static field and survives scene loads; Start builds each element's on and off rectangles and
 * InitGUI lays out the child rects, so both must run before OnGUI or any static method. Buttons
 * only record a ButtonID and request focus; OnGetFocus then carries out the action, or hands it to
 * ClosePopup when the focus came at popup priority.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD : MonoBehaviour
{
	/// <summary>
	/// Seconds the logo fills the screen before it starts moving to its corner.
	/// </summary>
	public float startLogoDuration = 4;
	/// <summary>
	/// Seconds the logo takes to move from full screen to posLogo.rectOn. OnGUI divides by this
	/// value to get the lerp factor.
	/// </summary>
	public float startLogoFadeDuration = 0.7f;

	public AudioClip music;

	public GUIStyle styleProgressBG;
	public GUIStyle styleProgress;
	public Texture2D texProgressBar;
	public GUIStyle styleLevel;
	public GUIStyle styleMoney;
	public GUIStyle styleBtnPlay;
	public GUIStyle styleTimeBG;
	public GUIStyle styleDay;
	public GUIStyle styleBtnFinishDay;
	public Texture2D texSun;
	/// <summary>
	/// The sun's arc is drawn around this point, measured from rectTimeBG's origin. sunMoveScaling
	/// gives the half width and height of the arc.
	/// </summary>
	public Vector2 sunMoveCenter;
	public Vector2 sunMoveScaling;
	public GUIStyle styleBtnMap;
	public GUIStyle styleBtnBack;
	public GUIStyle styleBtnShop;
	public GUIStyle styleShopMarker;
	public GUIStyle styleBtnStore;
	public GUIStyle styleStoreMarker;
	public GUIStyle styleBtnAchievements;
	public GUIStyle styleAchievementsMarker;
	public GUIStyle styleLogo;
	public GUIStyle styleBtnTutor;
	public GUIStyle styleBtnTruck;
	public GUIStyle styleBtnZoo;
	public float bgPopupFadeSpeed = 2;
	public Texture2D texBgPopup;

	/// <summary>
	/// Popup definitions from the inspector. Start resolves their sizes and builds their slide
	/// positions, and InitGUI lays out their style rects. ShowPopup looks popups up here by type.
	/// </summary>
	public PopupInfo[] popups;
	/// <summary>
	/// Requested popups in request order. Only index 0 is drawn and animated; the others wait until
	/// it has slid off and Update removes it.
	/// </summary>
	List<PopupInfo> activPopups = new List<PopupInfo>();
	Rect rectStore;

	/// <summary>
	/// UIpos fields hold an on and an off rectangle between which an element slides. Plain Rect
	/// fields are child rects relative to the group they are drawn in, except the play, truck and
	/// zoo rects, which are absolute.
	/// </summary>
	UIpos posBtnMap;
	UIpos posBtnGroup;
	Rect rectBtnBack;
	Rect rectBtnShop;
	Rect rectShopMarker;
	Rect rectBtnStore;
	Rect rectStoreMarker;
	Rect rectBtnAchievements;
	Rect rectAchievementsMarker;
	UIpos posBtnTutor;
	Rect rectBtnTruck;
	Rect rectBtnZoo;
	UIpos posProgress;
	Rect rectProgressBar;
	Rect rectLevel;
	Rect rectMoney;
	UIpos posTime;
	Rect rectTimeBG;
	Rect rectBtnFinishDay;
	Rect rectDay;
	float sunMoveWidth;
	UIpos posLogo;
	UIpos posLogoStart;
	Rect rectBtnPlay;
	/// <summary>
	/// Counts down from startLogoDuration + startLogoFadeDuration. Above the fade duration the logo
	/// fills the screen. Between the fade duration and 0 the logo moves to its corner. At 0 or
	/// below the normal HUD is drawn.
	/// </summary>
	float startLogoCounter;
	/// <summary>
	/// The one live HUD. Every static member dereferences it, so Start must have run before any of
	/// them is called.
	/// </summary>
	static HUD instance;

	/// <summary>
	/// The front popup's fade state, copied in Update each frame, or 0 when nothing is queued.
	/// OnGUI multiplies the popup's alphaBg by it for the dark backdrop, and the clockout button
	/// uses it as its alpha.
	/// </summary>
	public static float counterBgPopup { get; protected set; }

	/// <summary>
	/// Set by whichever button was clicked in the latest OnGUI pass and kept until another one is
	/// clicked. OnGetFocus and ClosePopup read whatever value was set last.
	/// </summary>
	static ButtonID lastButton;
	/// <summary>
	/// Fade level of the menu music. It rises by 0.5 per second in the start state and falls at the
	/// same rate elsewhere, so a full fade takes 2 seconds.
	/// </summary>
	float musicCounter;
	bool playMusic;

	/// <summary>
	/// Signature of a popup's showFunction. ShowPopup calls it with true, and Update calls it with
	/// false once the popup has slid out.
	/// </summary>
	public delegate void Show(bool _show);

	void Start () 
	{
		// A second HUD removes only this component, not its GameObject, and returns before
		// overwriting instance. The first HUD therefore keeps its state across scene loads.
		if (instance != null)
		{
			// Already there
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// With the defaults of 4 and 0.7 the counter starts at 4.7: the logo is full screen for 4
		// seconds, then moves for 0.7 seconds.
		startLogoCounter = startLogoDuration + startLogoFadeDuration;

		// Set grafic positions
		posLogo = new UIpos(
			new Rect(styleLogo.margin.left, styleLogo.margin.top, styleLogo.fixedWidth, styleLogo.fixedHeight),		// On
			new Rect(styleLogo.margin.left, -styleLogo.fixedHeight, styleLogo.fixedWidth, styleLogo.fixedHeight),		// Off
			1.75f, 2);
		// Each off rect keeps the x and size of its on rect and places the element past the top or
		// bottom edge, with 50 extra units. For the progress bar, y = -height - margin.top - 50.
		posProgress = new UIpos(
			new Rect(styleProgressBG.margin.left, styleProgressBG.margin.top, styleProgressBG.fixedWidth, styleProgressBG.fixedHeight),		// On
			new Rect(styleProgressBG.margin.left, -styleProgressBG.fixedHeight - styleProgressBG.margin.top - 50, styleProgressBG.fixedWidth, styleProgressBG.fixedHeight),	// Off
			2, 1); 
		// Width of the back-button group: left margin + width + right margin. The group is pinned
		// to the right edge, so with margins of 10 and a width of 80, w = 100 and x = scaledWidth
		// - 100.
		float w = styleBtnBack.margin.left + styleBtnBack.fixedWidth + styleBtnBack.margin.right;
		posBtnGroup = new UIpos(
			new Rect(GuiScaling.scaledWidth - w, 0, w, styleBtnBack.margin.top + styleBtnBack.fixedHeight),			// On
			new Rect(GuiScaling.scaledWidth - w, -styleBtnBack.margin.top - styleBtnBack.fixedHeight - 50, w, styleBtnBack.margin.top + styleBtnBack.fixedHeight),	// Off
			2, 1); 
		// The map button sits in the lower right corner, inset by its right and bottom margins. It
		// hides 50 units below the screen.
		posBtnMap = new UIpos(
			new Rect(
				GuiScaling.scaledWidth - styleBtnMap.margin.right - styleBtnMap.fixedWidth, 
				GuiScaling.scaledHeight - styleBtnMap.margin.bottom - styleBtnMap.fixedHeight, 
				styleBtnMap.fixedWidth, styleBtnMap.fixedHeight),			// On
			new Rect(
				GuiScaling.scaledWidth - styleBtnMap.margin.right - styleBtnMap.fixedWidth, 
				GuiScaling.scaledHeight + 50, 
				styleBtnMap.fixedWidth, styleBtnMap.fixedHeight),	// Off
			2, 1); 
		// The time group is as wide as the wider of the background and the day label. Its height
		// is the lowest bottom edge of its three children, counted from the background's top
		// margin. Example: a background with top margin 5 and height 60 gives 65; a day label with
		// margin 40 and height 30 gives 5 + 40 + 30 = 75, so h becomes 75.
		w = Mathf.Max(styleTimeBG.fixedWidth, styleDay.fixedWidth);
		float h = styleTimeBG.margin.top + styleTimeBG.fixedHeight;
		if (styleTimeBG.margin.top + styleDay.margin.top + styleDay.fixedHeight > h) h = styleTimeBG.margin.top + styleDay.margin.top + styleDay.fixedHeight;
		if (styleTimeBG.margin.top + styleBtnFinishDay.margin.top + styleBtnFinishDay.fixedHeight > h) h = styleTimeBG.margin.top + styleBtnFinishDay.margin.top + styleBtnFinishDay.fixedHeight;
		// Centred horizontally at (scaledWidth - w) / 2. Its off y uses only the background's
		// height, plus 50 units.
		posTime = new UIpos(
			new Rect(
				(GuiScaling.scaledWidth - w) * 0.5f, 
				0, 
				w, h),			// On
			new Rect(
				(GuiScaling.scaledWidth - w) * 0.5f, 
				-styleTimeBG.fixedHeight - 50, 
				w, h),	// Off
			2, 1); 
		// The tutorial button rests in the lower left corner and hides 50 units below the screen.
		float btnTutorY = GuiScaling.scaledHeight - styleBtnTutor.fixedHeight - styleBtnTutor.margin.bottom;
		posBtnTutor = new UIpos(
			new Rect(styleBtnTutor.margin.left, btnTutorY, styleBtnTutor.fixedWidth, styleBtnTutor.fixedHeight),			// On
			new Rect(styleBtnTutor.margin.left, GuiScaling.scaledHeight + 50, styleBtnTutor.fixedWidth, styleBtnTutor.fixedHeight),	// Off
			2, 1); 

		for (int i=0; i<popups.Length; ++i)
		{
			// A negative size means the full scaled screen in that axis. The on rect is then
			// placed on the screen by the popup's anchor and offset.
			if (popups[i].size.x < 0) popups[i].size.x = GuiScaling.scaledWidth;
			if (popups[i].size.y < 0) popups[i].size.y = GuiScaling.scaledHeight;
			Rect onRect = CreateRectPosition(new Vector2(GuiScaling.scaledWidth, GuiScaling.scaledHeight), popups[i].size, popups[i].offset, popups[i].anchor);
			Rect offRect = new Rect(onRect);
			// The off rect copies the on rect and moves it 20 units past the edge named by
			// fadeDirection. Any other direction leaves the off rect equal to the on rect.
			switch (popups[i].fadeDirection)
			{
			case Direction.left: offRect.x = -popups[i].size.x - 20; break;
			case Direction.top: offRect.y = -popups[i].size.y - 20; break;
			case Direction.right: offRect.x = GuiScaling.scaledWidth + 20; break;
			case Direction.bottom: offRect.y = GuiScaling.scaledHeight + 20; break;
			}
			popups[i].pos = new UIpos(onRect, offRect, popups[i].fadeSpeed, false);
		}

		// Must come after the loop above: InitGUI reads popups[i].size and posTime.rectOn, which
		// are set here.
		InitGUI();
	}

	void Update () 
	{
		// Outside the start and ingame states, input, music, the intro countdown and all slides
		// are frozen, including popups that are half open.
		if (Game.state != Game.GameState.start && Game.state != Game.GameState.ingame) return;

		// Escape is handled by the first matching case in this order: the news view, the front
		// popup, an open animal box, ingame back to start, and finally quit.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (NewsGUI.NewsVisible())
			{
				NewsGUI.SetState(News.GuiState.visible);
			}
			else if (IsPopupActive())
			{
				// Escape acts like the popup's close button. An adoption request therefore gets
				// neither yes nor no, and the store and box store popups slide out.
				ClosePopup(ButtonID.close);
			}
			else if (ParkManager.actAnimalBox != null)
			{
				// With the back button locked by the tutorial, Escape returns to the start state (the
				// tutorial puts the player back into its box on resume). With it unlocked, Escape
				// leaves the box as the back button does.
				if (!Tutorial.IsBackButtonActive())
				{
					ParkManager.OnLeaveBox();
					Inventory.Show(false);
					Game.SetNextState(Game.GameState.start);
				}
				else
				{
					CamControl.SetState(CamState.free, ParkManager.actAnimalBox.camPositionLeave);
					ParkManager.OnLeaveBox();
					Inventory.Show(false);
				}
			}
			else if (Game.state == Game.GameState.ingame)
			{
				Game.SetNextState(Game.GameState.start);
			}
			else
			{
				// Only reached in the start state with no popup or box open; any held item is
				// released before the application quits.
				Inventory.ReleaseItem();
				Application.Quit();
			}
		}

		if (Game.state == Game.GameState.start)
		{
			// Volume rises by 0.5 per second and is clamped to 1, so from silence it reaches full
			// volume in 2 seconds.
			if (musicCounter < 1)
			{
				musicCounter += 0.5f * Time.deltaTime;
				audio.volume = Mathf.Clamp01(musicCounter);
			}
			// The clip is only started when nothing is playing, always looping and at volume 0.
			// The counter above raises the volume on the following frames.
			if (!audio.isPlaying)
			{
				audio.volume = 0;
				audio.clip = music;
				audio.loop = true;
				audio.Play();
			}
		}
		else if (musicCounter > 0)
		{ 
			// Outside the start state the fade runs the other way. Playback stops once the counter
			// reaches 0, so the next start state restarts the clip.
			musicCounter -= 0.5f * Time.deltaTime;
			if (musicCounter <= 0)
			{
				audio.Stop();
			}
			else
			{
				audio.volume = musicCounter;
			}
		}

		// While the intro runs, no element slides and the popup queue does not advance. Popups
		// requested during the intro only open once it ends, and the news view is switched on once
		// at that point.
		if (startLogoCounter > 0)
		{
			startLogoCounter -= Time.deltaTime;
			if (startLogoCounter <= 0)
			{
				NewsGUI.SetState(News.GuiState.visible);
			}
		}
		else
		{
			posLogo.Update();
			posProgress.Update();
			posBtnGroup.Update();
			posBtnMap.Update();
			posTime.Update();
			posBtnTutor.Update();
			// Only the front popup animates. Once it is no longer visible, its showFunction gets
			// false, a store popup brings the news back, and the popup is dequeued. The next popup
			// in the queue is then switched on to slide in.
			if (instance.activPopups.Count > 0)
			{
				instance.activPopups[0].pos.Update();
				counterBgPopup = instance.activPopups[0].pos.fadeState;
				if (!instance.activPopups[0].pos.IsVisible())
				{
					if (instance.activPopups[0].showFunction != null)
					{
						instance.activPopups[0].showFunction(false);
					}
					if (instance.activPopups[0].type == PopupType.store)
					{
						NewsGUI.SetState(News.GuiState.visible);
					}
					instance.activPopups.RemoveAt(0);
					if (instance.activPopups.Count > 0)
					{
						instance.activPopups[0].pos.SetOnOff(true);
					}
				}
			}
			else
			{
				counterBgPopup = 0;
			}
		}
	}

	void OnGUI()
	{
		// All HUD drawing uses scaled units; scaling is switched off only around the full-screen
		// popup backdrop and at the end.
		GuiScaling.SetScaling(true);

		// Intro phase one: the logo fills the scaled screen square. A copy of the style is
		// resized, so the inspector style keeps the corner size used by posLogo.
		if (startLogoCounter > startLogoFadeDuration)
		{
			GUIStyle style = new GUIStyle(styleLogo);
			style.fixedWidth = GuiScaling.scaledScreenSquare.width;
			style.fixedHeight = GuiScaling.scaledScreenSquare.height;
			GUI.Label(GuiScaling.scaledScreenSquare, GUIContent.none, style);
			return;
		}

		else if (startLogoCounter > 0)
		{
			// normalCounter goes from 0 to 1 as the counter drops from the fade duration to 0.
			// With a fade of 0.7 and a counter of 0.35 it is 0.5, so the logo is halfway between
			// the full square and posLogo.rectOn.
			float normalCounter = 1 - startLogoCounter / startLogoFadeDuration;
			GUI.DrawTexture(new Rect()
			                {
				x = Mathf.Lerp(GuiScaling.scaledScreenSquare.x, posLogo.rectOn.x, normalCounter),
				y = Mathf.Lerp(GuiScaling.scaledScreenSquare.y, posLogo.rectOn.y, normalCounter),
				width = Mathf.Lerp(GuiScaling.scaledScreenSquare.width, posLogo.rectOn.width, normalCounter),
				height = Mathf.Lerp(GuiScaling.scaledScreenSquare.height, posLogo.rectOn.height, normalCounter)
			}, styleLogo.normal.background);
			return;
		}

		else 
		{
			// Children are relative to the group's current rect, so the background, bar, money and
			// level slide together.
			if (posProgress.IsVisible())
			{
				GUI.BeginGroup(posProgress.rectCurrent, styleProgressBG);
				GUI.Label(rectProgressBar, GUIContent.none, styleProgress);
				// The bar is revealed by a clipping group whose width is the bar's width times
				// visibleXp, so visibleXp is expected to be in 0..1. The full texture is drawn
				// inside it and cut off at that width.
				GUI.BeginGroup(new Rect(rectProgressBar.x, rectProgressBar.y, rectProgressBar.width * Progress.visibleXp, texProgressBar.height));
				GUI.DrawTexture(new Rect(0, 0, rectProgressBar.width, rectProgressBar.height), texProgressBar);
				GUI.EndGroup();
				GUI.Label(rectMoney, Progress.money.ToString(), styleMoney); 
				// Level is stored from 0 and shown from 1.
				GUI.Label(rectLevel, (Progress.level + 1).ToString(), styleLevel); 
				GUI.EndGroup();
			}
			if (posBtnMap.IsVisible())
			{
				// When the tutorial locks a button, it is drawn as a half-transparent label that
				// cannot be clicked. The back, achievements and shop buttons follow the same
				// pattern. With ButtonType.std, DrawButton also turns the button into a label
				// while a popup is active.
				if (Tutorial.IsMapButtonActive())
				{
					if (DrawButton(posBtnMap.rectCurrent, styleBtnMap, ButtonType.std))
					{
						lastButton = ButtonID.map;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
				}
				else
				{
					GUI.color = new Color(1, 1, 1, 0.5f);
					GUI.Label(posBtnMap.rectCurrent, GUIContent.none, styleBtnMap);
					GUI.color = Color.white;
				}
			}
			if (posBtnGroup.IsVisible())
			{
				GUI.BeginGroup(posBtnGroup.rectCurrent);

				// Draw back button
				if (Tutorial.IsBackButtonActive())
				{
					if (DrawButton(rectBtnBack, styleBtnBack, ButtonType.std)) 
					{
						lastButton = ButtonID.home;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
				}
				else
				{
					GUI.color = new Color(1, 1, 1, 0.5f);
					GUI.Label(rectBtnBack, GUIContent.none, styleBtnBack);
					GUI.color = Color.white;
				}

				// Draw achiement button
				if (Tutorial.IsAchievementsButtonActive())
				{
					if (DrawButton(rectBtnAchievements, styleBtnAchievements, ButtonType.std)) 
					{
						lastButton = ButtonID.achievements;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
					// The count of new achievements is shown whether or not the button is locked.
					// In the locked branch it is drawn while GUI.color is still half transparent.
					if (ActionCounter.numNew > 0)
					{
						GUI.Label(rectAchievementsMarker, ActionCounter.numNew.ToString(), styleAchievementsMarker);
					}
				}
				else
				{
					GUI.color = new Color(1, 1, 1, 0.5f);
					GUI.Label(rectBtnAchievements, GUIContent.none, styleBtnAchievements);
					if (ActionCounter.numNew > 0)
					{
						GUI.Label(rectAchievementsMarker, ActionCounter.numNew.ToString(), styleAchievementsMarker);
					}
					GUI.color = Color.white;
				}

				// Draw shop button
				if (Tutorial.IsShopButtonActive())
				{
					if (DrawButton(rectBtnShop, styleBtnShop, ButtonType.std)) 
					{
						lastButton = ButtonID.shop;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
					if (DecoShop.numNew > 0)
					{
						GUI.Label(rectShopMarker, DecoShop.numNew.ToString(), styleShopMarker);
					}
				}
				else
				{
					GUI.color = new Color(1, 1, 1, 0.5f);
					GUI.Label(rectBtnShop, GUIContent.none, styleBtnShop);
					if (DecoShop.numNew > 0)
					{
						GUI.Label(rectShopMarker, DecoShop.numNew.ToString(), styleShopMarker);
					}
					GUI.color = Color.white;
				}

				GUI.EndGroup();

				// The truck and zoo buttons are drawn after the group ends, at fixed absolute
				// rects, so they do not slide with it. They are hidden whenever any popup is
				// queued, including one that is sliding out.
				if (instance.activPopups.Count <= 0) 
				{
					if (ParkManager.newAnimal != null && ParkManager.newAnimal.ready)
					{
						// The shared button style gets a new background every frame, picked by the
						// new animal's deliveryVar.
						styleBtnTruck.normal.background = AnimalData.instance.transporterPics[ParkManager.newAnimal.deliveryVar];
						if (GUI.Button(rectBtnTruck, GUIContent.none, styleBtnTruck))
						{
							lastButton = ButtonID.truck;
							FocusManager.RequestFocus(gameObject, FocusPriority.gui);
						}
					}
					if (ParkManager.requestedBox >= 0)
					{
						// Same for the adoption request: the picture indexed by requestPic becomes
						// the button's background.
						styleBtnZoo.normal.background = AnimalData.instance.adoptionPics[ParkManager.requestPic];
						if (GUI.Button(rectBtnZoo, GUIContent.none, styleBtnZoo))
						{
							lastButton = ButtonID.zoo;
							FocusManager.RequestFocus(gameObject, FocusPriority.gui);
						}
					}
				}
			}

			// Tutorial button
			if (Tutorial.isActive && posBtnTutor.IsVisible())
			{
				// While a popup is active, the tutorial button is a plain label, so it cannot
				// queue a second tutor popup.
				if (IsPopupActive())
				{
					GUI.Label(posBtnTutor.rectCurrent, GUIContent.none, styleBtnTutor);
				}
				else if (GUI.Button(posBtnTutor.rectCurrent, GUIContent.none, styleBtnTutor))
				{
					lastButton = ButtonID.tutor;
					FocusManager.RequestFocus(gameObject, FocusPriority.gui);
				}
			}

			if (posLogo.IsVisible())
			{
				GUI.DrawTexture(posLogo.rectCurrent, styleLogo.normal.background);
			}
			if (posTime.IsVisible())
			{
				GUI.BeginGroup(posTime.rectCurrent);
				GUI.DrawTexture(rectTimeBG, styleTimeBG.normal.background);
				// With t = GetRelDayTime(), x = centre.x - scale.x·cos(πt) and y = centre.y -
				// scale.y·sin(πt), offset by rectTimeBG. At t = 0 the sun is at the left end of
				// the arc, at t = 0.5 it is scale.y above the centre, and at t = 1 it is at the
				// right end. GUI y grows downward, so subtracting the sine lifts the sun.
				float sunX = sunMoveCenter.x + rectTimeBG.x - sunMoveScaling.x * Mathf.Cos(DayManager.GetRelDayTime() * Mathf.PI);
				float sunY = sunMoveCenter.y + rectTimeBG.y - sunMoveScaling.y * Mathf.Sin(DayManager.GetRelDayTime() * Mathf.PI);
				// The sun texture is centred on the computed point, using its own pixel size.
				GUI.DrawTexture(new Rect(sunX - 0.5f * texSun.width, sunY - 0.5f * texSun.height, texSun.width, texSun.height), texSun);

				// Once the day can be finished, the finish button takes the place of the day
				// label.
				if (DayManager.ReadyToFinish())
				{
					if (GUI.Button(rectBtnFinishDay, GUIContent.none, styleBtnFinishDay))
					{
						lastButton = ButtonID.finishDay;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
				}
				else
				{
					GUI.Label(rectDay, DayManager.labelDay, styleDay);
				}
				GUI.EndGroup();
			}

			if (NewsGUI.counterBtnPos > 0)
			{
				// The play button appears while counterBtnPos > 0. While it fades in (below 1), or
				// while any popup is queued, it is a label drawn with that alpha. While the news
				// view is in its press state it is an opaque label. Otherwise it can be clicked.
				if (NewsGUI.counterBtnPos < 1 || instance.activPopups.Count > 0)
				{
					GUI.color = new Color(1, 1, 1, NewsGUI.counterBtnPos);
					GUI.Label(rectBtnPlay, GUIContent.none, styleBtnPlay);
					GUI.color = Color.white;
				}
				else if (NewsGUI.state == News.GuiState.press)
				{
					GUI.Label(rectBtnPlay, GUIContent.none, styleBtnPlay);
				}
				else 
				{
					if (GUI.Button(rectBtnPlay, GUIContent.none, styleBtnPlay))
					{
						lastButton = ButtonID.play;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
				}
			}

			if (instance.activPopups.Count > 0)
			{
				PopupInfo styleSheet = instance.activPopups[0];
				// The backdrop alpha is alphaBg times the fade state; for example 0.6 × 0.5 = 0.3
				// when the popup is halfway in. Scaling is switched off for the backdrop so it
				// covers the whole real screen, not just the scaled area.
				GUI.color = new Color(0, 0, 0, styleSheet.alphaBg * counterBgPopup);
				GuiScaling.SetScaling(false);
				GUI.DrawTexture(GuiScaling.realScreenRect, instance.texBgPopup);
				GuiScaling.SetScaling(true);
				GUI.color = Color.white;

				// These three popups draw their own contents first, given the fade state. The
				// frame and its buttons below are drawn over them.
				if (styleSheet.type == PopupType.decoShop)
				{
					DecoShop.Draw(styleSheet.pos.fadeState);
				}
				else if (styleSheet.type == PopupType.achievements)
				{
					ActionCounter.Draw(styleSheet.pos.fadeState);
				}
				else if (styleSheet.type == PopupType.store)
				{
					Store.Draw(styleSheet.pos.fadeState);
				}

				// Every style rect below is relative to the popup's current rect, so all contents
				// slide with the popup.
				GUI.BeginGroup(styleSheet.pos.rectCurrent);

				// Animal stats
				if (styleSheet.type == PopupType.animalStats)
				{
					// Style slots have fixed roles here: 0 background, 1 name, 2 slider thumb, 3
					// to 6 tracks for weight, wellness, health and condition, 7 close, 8 type
					// picture, 9 portrait, 10 affliction icon, 11 affliction name, 12 affliction
					// status. Slider return values are ignored, so the sliders only display
					// values, which are expected to be in 0..1.
					GUI.Label(styleSheet.styles[0].rect, GUIContent.none, instance.activPopups[0].styles[0].style); 
					// Shows the open box's animal if there is one. Otherwise it reads
					// ParkManager.newAnimal, so this popup must only be opened when one of the two
					// exists.
					if (ParkManager.actAnimalBox != null && ParkManager.actAnimalBox.animal != null)
					{
						GUI.Label(styleSheet.styles[1].rect, ParkManager.actAnimalBox.animal.animalName, styleSheet.styles[1].style); 
						GUI.HorizontalSlider(styleSheet.styles[3].rect, ParkManager.actAnimalBox.animal.weight, 0, 1, styleSheet.styles[3].style, styleSheet.styles[2].style); 
						GUI.HorizontalSlider(styleSheet.styles[4].rect, ParkManager.actAnimalBox.animal.wellness, 0, 1, styleSheet.styles[4].style, styleSheet.styles[2].style); 
						GUI.HorizontalSlider(styleSheet.styles[5].rect, ParkManager.actAnimalBox.animal.health, 0, 1, styleSheet.styles[5].style, styleSheet.styles[2].style); 
						GUI.HorizontalSlider(styleSheet.styles[6].rect, ParkManager.actAnimalBox.animal.condition, 0, 1, styleSheet.styles[6].style, styleSheet.styles[2].style); 
						styleSheet.styles[8].style.normal.background = ParkManager.actAnimalBox.animal.picAnimalType; 
						GUI.Label(styleSheet.styles[8].rect, GUIContent.none, styleSheet.styles[8].style); 
						styleSheet.styles[9].style.normal.background = ParkManager.actAnimalBox.animal.portrait; 
						GUI.Label(styleSheet.styles[9].rect, GUIContent.none, styleSheet.styles[9].style); 
						// A negative affliction index means healthy. For a box animal, the status
						// text depends on whether any medication has been given.
						if (ParkManager.actAnimalBox.animal.affliction >= 0)
						{
							styleSheet.styles[10].style.normal.background = AnimalData.instance.afflictions[ParkManager.actAnimalBox.animal.affliction].icon; 
							GUI.Label(styleSheet.styles[10].rect, GUIContent.none, styleSheet.styles[10].style); 
							GUI.Label(styleSheet.styles[11].rect, LocaManager.GetString(AnimalData.instance.afflictions[ParkManager.actAnimalBox.animal.affliction].locaID), styleSheet.styles[11].style); 
							GUI.Label(styleSheet.styles[12].rect, LocaManager.GetString(ParkManager.actAnimalBox.animal.numMedication > 0 ? "AFFLICTION_DONE" : "AFFLICTION_TODO"), styleSheet.styles[12].style); 
						}
						else
						{
							GUI.Label(styleSheet.styles[12].rect, LocaManager.GetString("AFFLICTION_HEALTHY"), styleSheet.styles[12].style); 
						}
					}
					else
					{
						GUI.Label(styleSheet.styles[1].rect, ParkManager.newAnimal.name, styleSheet.styles[1].style); 
						GUI.HorizontalSlider(styleSheet.styles[3].rect, ParkManager.newAnimal.instance.weight, 0, 1, styleSheet.styles[3].style, styleSheet.styles[2].style); 
						GUI.HorizontalSlider(styleSheet.styles[4].rect, ParkManager.newAnimal.instance.wellness, 0, 1, styleSheet.styles[4].style, styleSheet.styles[2].style); 
						GUI.HorizontalSlider(styleSheet.styles[5].rect, ParkManager.newAnimal.instance.health, 0, 1, styleSheet.styles[5].style, styleSheet.styles[2].style); 
						GUI.HorizontalSlider(styleSheet.styles[6].rect, ParkManager.newAnimal.instance.condition, 0, 1, styleSheet.styles[6].style, styleSheet.styles[2].style); 
						styleSheet.styles[8].style.normal.background = ParkManager.newAnimal.instance.picAnimalType; 
						GUI.Label(styleSheet.styles[8].rect, GUIContent.none, styleSheet.styles[8].style); 
						styleSheet.styles[9].style.normal.background = ParkManager.newAnimal.instance.portrait; 
						GUI.Label(styleSheet.styles[9].rect, GUIContent.none, styleSheet.styles[9].style); 
						// A new animal always shows the to-do status when afflicted; when healthy
						// it shows the no-affliction icon instead of a status text.
						if (ParkManager.newAnimal.affliction >= 0)
						{
							styleSheet.styles[10].style.normal.background = AnimalData.instance.afflictions[ParkManager.newAnimal.affliction].icon; 
							GUI.Label(styleSheet.styles[10].rect, GUIContent.none, styleSheet.styles[10].style); 
							GUI.Label(styleSheet.styles[11].rect, LocaManager.GetString(AnimalData.instance.afflictions[ParkManager.newAnimal.affliction].locaID), styleSheet.styles[11].style); 
							GUI.Label(styleSheet.styles[12].rect, LocaManager.GetString("AFFLICTION_TODO"), styleSheet.styles[12].style); 
						}
						else
						{
							styleSheet.styles[10].style.normal.background = AnimalData.instance.IconNoAffliction; 
							GUI.Label(styleSheet.styles[10].rect, GUIContent.none, styleSheet.styles[10].style); 
						}
					}
					// Popup buttons request focus at popup priority, so OnGetFocus hands them to
					// ClosePopup instead of the HUD actions.
					if (GUI.Button(styleSheet.styles[7].rect, GUIContent.none, styleSheet.styles[7].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
				}

				// Adoption request
				else if (styleSheet.type == PopupType.adoption)
				{
					// Slots: 0 request text, 1 close, 2 yes, 3 no, 4 requested picture. Close
					// gives no answer to the request.
					GUI.Label(styleSheet.styles[0].rect, ParkManager.requestedText, instance.activPopups[0].styles[0].style); 

					// Close popup
					if (GUI.Button(styleSheet.styles[1].rect, GUIContent.none, styleSheet.styles[1].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}

					// Yes
					if (GUI.Button(styleSheet.styles[2].rect, GUIContent.none, styleSheet.styles[2].style))
					{
						lastButton = ButtonID.yes;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}

					// No
					if (Tutorial.isActive)
					{
						GUI.color = new Color(1, 1, 1, 0.5f);
						GUI.Label(styleSheet.styles[3].rect, GUIContent.none, styleSheet.styles[3].style);
						GUI.color = Color.white;
					}
					else
					{
						if (GUI.Button(styleSheet.styles[3].rect, GUIContent.none, styleSheet.styles[3].style))
						{
							lastButton = ButtonID.no;
							FocusManager.RequestFocus(gameObject, FocusPriority.popup);
						}
					}

					// Texture
					styleSheet.styles[4].style.normal.background = AnimalData.instance.adoptionPics[ParkManager.requestPic]; 
					GUI.Label(styleSheet.styles[4].rect, GUIContent.none, styleSheet.styles[4].style); 
				}

				// Shop, achievements, store
				else if (styleSheet.type == PopupType.decoShop || styleSheet.type == PopupType.achievements || styleSheet.type == PopupType.store)
				{
					// Shared frame: slot 0 background, 1 image, 2 close. For the shop and
					// achievements, slots 3 and 4 show the money and its icon. For the store, slot
					// 3 is the restore button when online and slot 4 holds the offline text.
					GUI.Label(styleSheet.styles[0].rect, GUIContent.none, styleSheet.styles[0].style); 
					GUI.DrawTexture(styleSheet.styles[1].rect, styleSheet.styles[1].style.normal.background);
					if (GUI.Button(styleSheet.styles[2].rect, GUIContent.none, styleSheet.styles[2].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
					if (styleSheet.type != PopupType.store)
					{
						GUI.Label(styleSheet.styles[3].rect, Progress.money.ToString(), styleSheet.styles[3].style);
						GUI.DrawTexture(styleSheet.styles[4].rect, styleSheet.styles[4].style.normal.background);
					}
					else
					{
						if (Store.store.isOnline)
						{
							// While the store is busy, restore is shown as a locked label, so a
							// second restore cannot start.
							if (Store.IsBusy())
							{
								GUI.color = new Color(1, 1, 1, 0.5f);
								GUI.Label(styleSheet.styles[3].rect, GUIContent.none, styleSheet.styles[3].style);
								GUI.color = Color.white;
							}
							else if (GUI.Button(styleSheet.styles[3].rect, GUIContent.none, styleSheet.styles[3].style))
							{
								lastButton = ButtonID.restore;
								FocusManager.RequestFocus(gameObject, FocusPriority.popup);
							}
						}
						else
						{
							GUI.Label(styleSheet.styles[4].rect, LocaManager.GetString("STORE_OFFLINE"), styleSheet.styles[4].style);
						}
					}
				}

				// Tutorial
				else if (styleSheet.type == PopupType.tutor)
				{
					GUI.Label(styleSheet.styles[0].rect, Tutorial.actText, styleSheet.styles[0].style);
					GUI.DrawTexture(styleSheet.styles[1].rect, styleSheet.styles[1].style.normal.background);
					if (GUI.Button(styleSheet.styles[2].rect, GUIContent.none, styleSheet.styles[2].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
				}

				// Box store
				else if (styleSheet.type == PopupType.box_store)
				{
					// Shows the store item for the last selected animal type. Offline, the price
					// is a label in slot 5. Online but unvalidated, or while a purchase is
					// running, slot 5 shows the busy text. Otherwise slot 4 is the buy button,
					// labelled with the price.
					StoreItemInfo item = Store.GetItem(ParkManager.lastSelectedAnimalType);
					GUI.Label(styleSheet.styles[0].rect, item.locaTitle, styleSheet.styles[0].style);
					GUI.DrawTexture(styleSheet.styles[1].rect, item.icon);
					if (GUI.Button(styleSheet.styles[2].rect, GUIContent.none, styleSheet.styles[2].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
					GUI.Label(styleSheet.styles[3].rect, item.locaDesc, styleSheet.styles[3].style);
					if (!Store.store.isOnline)
					{
						GUI.Label(styleSheet.styles[5].rect, item.locaPrice, styleSheet.styles[5].style);
					}
					else if (!item.validated || Store.buysActive > 0)
					{
						GUI.Label(styleSheet.styles[5].rect, Store.GetBusyString(), styleSheet.styles[5].style);
					}
					else if (GUI.Button(styleSheet.styles[4].rect, item.locaPrice, styleSheet.styles[4].style))
					{
						lastButton = ButtonID.buy;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
				}

				// Day complete
				else if (styleSheet.type == PopupType.clockout)
				{
					// The clockout popup's only button fades in with the backdrop counter and
					// closes it. When the clockout popup is first in the popups array, InitGUI
					// gives its button a centred square the height of the screen.
					GUI.color = new Color(1, 1, 1, counterBgPopup);
					if (GUI.Button(styleSheet.styles[0].rect, GUIContent.none, styleSheet.styles[0].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
					GUI.color = Color.white;
				}

				// Map
				else if (styleSheet.type == PopupType.map)
				{
					// Slot 0 is the map image and slot 1 closes the popup.
					GUI.DrawTexture(styleSheet.styles[0].rect, styleSheet.styles[0].style.normal.background);
					if (GUI.Button(styleSheet.styles[1].rect, GUIContent.none, styleSheet.styles[1].style))
					{
						lastButton = ButtonID.close;
						FocusManager.RequestFocus(gameObject, FocusPriority.popup);
					}
				}

				GUI.EndGroup();
			}
		}
		GuiScaling.SetScaling(false);
	}

	/// <summary>
	/// Runs the action stored in lastButton once focus is granted. At gui priority, a popup that is
	/// still active cancels the click; otherwise the action runs, focus is released and the button
	/// sound plays. At popup priority the button goes to ClosePopup, which plays the sound itself.
	/// </summary>
	public void OnGetFocus()
	{
		if (FocusManager.GetFocusPriority() == FocusPriority.gui)
		{
			if (IsPopupActive())
			{
				FocusManager.ReleaseFocus(gameObject);
				return;
			}
			switch (lastButton)
			{
			case ButtonID.play:
				Debug.Log("PLAY");
				Game.SetNextState(Game.GameState.ingame);
				break;
			case ButtonID.home:
				// Inside a box, home leaves the box and frees the camera at the box's leave
				// position. Outside a box it goes back to the start state.
				if (ParkManager.actAnimalBox != null)
				{
					CamControl.SetState(CamState.free, ParkManager.actAnimalBox.camPositionLeave);
					ParkManager.OnLeaveBox();
					Inventory.Show(false);
				}
				else
				{
					Game.SetNextState(Game.GameState.start);
				}
				break;
			case ButtonID.shop:
				ShowPopup(PopupType.decoShop);
				break;
			case ButtonID.achievements:
				ShowPopup(PopupType.achievements);
				break;
			case ButtonID.truck:
				// The camera moves to the transporter. An open box is left first, so its inventory
				// is hidden.
				CamControl.SetState(CamState.transporter, ParkManager.transporter.camTarget);
				if (ParkManager.actAnimalBox != null)
				{
					ParkManager.OnLeaveBox();
					Inventory.Show(false);
				}
				break;
			case ButtonID.zoo:
				ParkManager.ShowRequest();
				break;
			case ButtonID.tutor:
				ShowPopup(PopupType.tutor);
				break;
			case ButtonID.finishDay:
				DayManager.FinishDay();
				break;
			case ButtonID.map:
				ShowPopup(PopupType.map);
				break;
			case ButtonID.store:
				ShowPopup(PopupType.store);
				break;
			// Any other value, such as close, yes, no, buy or restore arriving at gui priority,
			// only logs an event.
			default:
				FlurryHandler.LogEvent("Show Map");
				break;
			}
			FocusManager.ReleaseFocus(gameObject);
			Game.PlayButtonSound();
		}
		else if (FocusManager.GetFocusPriority() == FocusPriority.popup)
		{
			ClosePopup(lastButton);
			FocusManager.ReleaseFocus(gameObject);
		}
	}

	void InitGUI()
	{
		// Turns off the GUILayout pass; OnGUI draws only with fixed rects.
		base.useGUILayout = false;
		// The play button is centred on the scaled screen.
		rectBtnPlay = new Rect(
			(GuiScaling.scaledWidth - styleBtnPlay.fixedWidth) * 0.5f, (GuiScaling.scaledHeight - styleBtnPlay.fixedHeight) * 0.5f, 
			styleBtnPlay.fixedWidth, styleBtnPlay.fixedHeight);
		rectProgressBar = new Rect(styleProgress.margin.left, styleProgress.margin.top, styleProgress.fixedWidth, styleProgress.fixedHeight);
		rectLevel = new Rect(styleLevel.margin.left, styleLevel.margin.top, styleLevel.fixedWidth, styleLevel.fixedHeight);
		rectMoney = new Rect(styleMoney.margin.left, styleMoney.margin.top, styleMoney.fixedWidth, styleMoney.fixedHeight);
		rectBtnBack = new Rect(styleBtnBack.margin.left, styleBtnBack.margin.top, styleBtnBack.fixedWidth, styleBtnBack.fixedHeight);
		rectBtnShop = new Rect(styleBtnShop.margin.left, styleBtnShop.margin.top, styleBtnShop.fixedWidth, styleBtnShop.fixedHeight);
		// Each marker is placed relative to its button, using the marker style's left and top
		// margins as offsets.
		rectShopMarker = new Rect(rectBtnShop.x + styleShopMarker.margin.left, rectBtnShop.y + styleShopMarker.margin.top, styleShopMarker.fixedWidth, styleShopMarker.fixedHeight);
		rectBtnAchievements = new Rect(styleBtnAchievements.margin.left, styleBtnAchievements.margin.top, styleBtnAchievements.fixedWidth, styleBtnAchievements.fixedHeight);
		rectAchievementsMarker = new Rect(rectBtnAchievements.x + styleAchievementsMarker.margin.left, rectBtnAchievements.y + styleAchievementsMarker.margin.top, styleAchievementsMarker.fixedWidth, styleAchievementsMarker.fixedHeight);
		rectBtnTruck = new Rect(styleBtnTruck.margin.left, styleBtnTruck.margin.top, styleBtnTruck.fixedWidth, styleBtnTruck.fixedHeight);
		rectBtnZoo = new Rect(styleBtnZoo.margin.left, styleBtnZoo.margin.top, styleBtnZoo.fixedWidth, styleBtnZoo.fixedHeight);

		for (int i=0; i<popups.Length; ++i)
		{
			for (int j=0; j<popups[i].styles.Length; ++j)
			{
				// Only a clockout popup at index 0 gets the centred square, for each of its
				// styles. A clockout popup at any other index goes through the normal layout.
				if (i == 0 && popups[i].type == PopupType.clockout)
				{
					popups[i].styles[j].rect = new Rect((GuiScaling.scaledWidth - GuiScaling.scaledHeight) * 0.5f, 0, GuiScaling.scaledHeight, GuiScaling.scaledHeight);
				}
				else 
				{
					// Each style is placed inside the popup's size by its anchor, with its margin
					// as the offset. The computed size is written back to the style, so a style
					// with a fixed size of 0 becomes the full scaled screen size in that axis.
					popups[i].styles[j].rect = CreateRectPosition(popups[i].size, 
					                                              new Vector2(popups[i].styles[j].style.fixedWidth, popups[i].styles[j].style.fixedHeight), 
					                                              popups[i].styles[j].style.margin, 
					                                              popups[i].styles[j].anchor);
					popups[i].styles[j].style.fixedWidth = popups[i].styles[j].rect.width;
					popups[i].styles[j].style.fixedHeight = popups[i].styles[j].rect.height;
				}
			}
		}

		// The clock's children are centred within the time group's width at their own top margins.
		// Needs posTime from Start.
		rectTimeBG = new Rect((posTime.rectOn.width - styleTimeBG.fixedWidth) * 0.5f, styleTimeBG.margin.top, styleTimeBG.fixedWidth, styleTimeBG.fixedHeight);
		rectDay = new Rect((posTime.rectOn.width - styleDay.fixedWidth) * 0.5f, styleDay.margin.top, styleDay.fixedWidth, styleDay.fixedHeight);
		rectBtnFinishDay = new Rect((posTime.rectOn.width - styleBtnFinishDay.fixedWidth) * 0.5f, styleBtnFinishDay.margin.top, styleBtnFinishDay.fixedWidth, styleBtnFinishDay.fixedHeight);
		rectBtnStore = new Rect(GuiScaling.scaledWidth - styleBtnStore.fixedWidth - styleBtnStore.margin.right, styleBtnStore.margin.top, styleBtnStore.fixedWidth, styleBtnStore.fixedHeight);
	}

	public static void OnGameStateChanged(Game.GameState _state)
	{
		// The logo slides in only in the start state, and every other element only ingame. News is
		// switched on when entering start after the intro; during the intro, Update's countdown
		// does that instead.
		instance.posLogo.SetOnOff(_state == Game.GameState.start);
		if (_state == Game.GameState.start && instance.startLogoCounter <= 0)
		{
			NewsGUI.SetState(News.GuiState.visible);
		}
		instance.posBtnMap.SetOnOff(_state == Game.GameState.ingame);
		instance.posBtnGroup.SetOnOff(_state == Game.GameState.ingame);
		instance.posProgress.SetOnOff(_state == Game.GameState.ingame);
		instance.posTime.SetOnOff(_state == Game.GameState.ingame);
		instance.posBtnTutor.SetOnOff(_state == Game.GameState.ingame);
	}

	public static void ShowPopup(PopupType _type)
	{
		ShowPopup(_type, null);
	}

	public static void ShowPopup(PopupType _type, string[] _strings)
	{
		// A request for the type already in front is ignored, even if that popup is sliding out. A
		// type queued further back can be added a second time.
		if (instance.activPopups.Count > 0 && instance.activPopups[0].type == _type) return;

		// Only the first entry with a matching type is used; a type with no entry does nothing.
		for (int i=0; i<instance.popups.Length; ++i)
		{
			if (instance.popups[i].type == _type)
			{
				// These three types bind their module's OnShow. Each popup's showFunction is
				// called with true at once, even when it is queued behind another popup.
				if (_type == PopupType.achievements)
				{
					instance.popups[i].showFunction = ActionCounter.OnShow;
				}
				else if (_type == PopupType.decoShop)
				{
					instance.popups[i].showFunction = DecoShop.OnShow;
				}
				else if (_type == PopupType.store)
				{
					instance.popups[i].showFunction = Store.OnShow;
				}
				if (instance.popups[i].showFunction != null)
				{
					instance.popups[i].showFunction(true);
				}
				// Visible news is paused while a popup is queued.
				if (NewsGUI.state == News.GuiState.visible)
					NewsGUI.SetState(News.GuiState.paused);

				instance.popups[i].strings = _strings;
				instance.activPopups.Add(instance.popups[i]);
				BoxInteraction.InterruptStroke();
				// Only a popup that becomes the front is switched on here; later ones are switched
				// on by Update when they reach the front.
				if (instance.activPopups.Count == 1)
				{
					instance.popups[i].pos.SetOnOff(true);
					FocusManager.ReleaseFocus(null);
				}
				// With a box open, any held item is released so it is not kept while the popup is
				// up.
				if (ParkManager.actAnimalBox != null)
				{
					Inventory.ReleaseItem();
				}
				return;
			}
		}
	}

	/// <summary>
	/// True if more than one popup is queued, or if the single front popup is switched on. A lone
	/// popup that is sliding out counts as inactive, so HUD buttons unlock while it leaves.
	/// </summary>
	public static bool IsPopupActive()
	{
		return (instance.activPopups != null && (instance.activPopups.Count > 1 || (instance.activPopups.Count > 0 && instance.activPopups[0].pos.IsOn())));
	}

	/// <summary>
	/// Returns the front popup's type only while it is switched on, and undef otherwise, even when
	/// others wait behind a closing one.
	/// </summary>
	public static PopupType GetActivePopup()
	{
		if (instance.activPopups != null && instance.activPopups.Count > 0 && instance.activPopups[0].pos.IsOn())
		{
			return instance.activPopups[0].type;
		}
		return PopupType.undef;
	}

	/// <summary>
	/// Switches off the front popup if its type matches, otherwise every queued entry of that type.
	/// It skips the per-type side effects of the ButtonID overload. The queue must not be empty,
	/// since index 0 is read first.
	/// </summary>
	public static void ClosePopup(PopupType _type)
	{
		if (instance.activPopups[0].type == _type)
		{
			instance.activPopups[0].pos.SetOnOff(false);
		}
		else
		{
			for (int i=0; i<instance.activPopups.Count; ++i)
			{
				if (instance.activPopups[i].type == _type)
				{
					instance.activPopups[i].pos.SetOnOff(false);
				}
			}
		}
	}

	/// <summary>
	/// Places a rect of _size inside _sizeParent according to a TextAnchor, with _offset as the
	/// margins. A size of 0 or less takes the scaled screen size in that axis. Horizontally: left
	/// gives offset.left; centre gives (parent - size)/2 - right + left; right gives parent - size
	/// - right. Example: parent 400, size 100, left 10, right 0, centred: 150 + 10 = 160.
	/// Vertically, bottom and top work the same way.
	/// </summary>
	Rect CreateRectPosition(Vector2 _sizeParent, Vector2 _size, RectOffset _offset, TextAnchor _anchor)
	{
		Rect result = new Rect(0, 0, (_size.x > 0) ? _size.x : GuiScaling.scaledWidth, (_size.y > 0) ? _size.y : GuiScaling.scaledHeight);
		switch (_anchor)
		{
		case TextAnchor.UpperLeft:
		case TextAnchor.MiddleLeft:
		case TextAnchor.LowerLeft:
			result.x = _offset.left;
			break;
		case TextAnchor.UpperCenter:
		case TextAnchor.MiddleCenter:
		case TextAnchor.LowerCenter:
			result.x = 0.5f * (_sizeParent.x - _size.x) - _offset.right + _offset.left;
			break;
		case TextAnchor.UpperRight:
		case TextAnchor.MiddleRight:
		case TextAnchor.LowerRight:
			result.x = _sizeParent.x - _size.x - _offset.right;
			break;
		}
		switch (_anchor)
		{
		case TextAnchor.LowerLeft:
		case TextAnchor.LowerCenter:
		case TextAnchor.LowerRight:
			result.y = _sizeParent.y - _size.y - _offset.bottom;
			break;
		case TextAnchor.MiddleLeft:
		case TextAnchor.MiddleCenter:
		case TextAnchor.MiddleRight:
			result.y = 0.5f * (_sizeParent.y - _size.y) - _offset.bottom + _offset.top;
			break;
		case TextAnchor.UpperLeft:
		case TextAnchor.UpperCenter:
		case TextAnchor.UpperRight:
			result.y = _offset.top;
			break;
		}
		return result;
	}

	public static bool DrawButton(Rect _rect, string _text, GUIStyle _style, ButtonType _type)
	{
		// An off button, or a standard button while a popup is active, is drawn with the same look
		// but as a label, and never reports a click.
		if (_type == ButtonType.off || (_type == ButtonType.std && IsPopupActive()))
		{
			GUI.Label(_rect, _text, _style);
			return false;
		}
		return GUI.Button(_rect, _text, _style);
	}

	public static bool DrawButton(Rect _rect, GUIStyle _style, ButtonType _type)
	{
		// Same rule as the overload above, with no text.
		if (_type == ButtonType.off || (_type == ButtonType.std && IsPopupActive()))
		{
			GUI.Label(_rect, GUIContent.none, _style);
			return false;
		}
		return GUI.Button(_rect, GUIContent.none, _style);
	}

	/// <summary>
	/// Centre of a tutorial target in scaled units. Children of a group add the group's on origin,
	/// so the result is where the button rests when fully slid in, whatever its current slide.
	/// Targets not listed give Vector2.zero.
	/// </summary>
	public static Vector2 GetButtonCenter(TutorialTarget _target)
	{
		switch (_target)
		{
		case TutorialTarget.btnShop: return new Vector2(instance.posBtnGroup.rectOn.x + instance.rectBtnShop.center.x, instance.posBtnGroup.rectOn.y + instance.rectBtnShop.center.y);
		case TutorialTarget.btnAchievements: return new Vector2(instance.posBtnGroup.rectOn.x + instance.rectBtnAchievements.center.x, instance.posBtnGroup.rectOn.y + instance.rectBtnAchievements.center.y);
		case TutorialTarget.btnBack: return new Vector2(instance.posBtnGroup.rectOn.x + instance.rectBtnBack.center.x, instance.posBtnGroup.rectOn.y + instance.rectBtnBack.center.y);
		case TutorialTarget.btnZoo: return new Vector2(instance.rectBtnZoo.center.x, instance.rectBtnZoo.center.y);
		case TutorialTarget.btnTransporter: return new Vector2(instance.rectBtnTruck.center.x, instance.rectBtnTruck.center.y);
		case TutorialTarget.btnClockout: return new Vector2(instance.posTime.rectOn.x + instance.rectBtnFinishDay.center.x, instance.posTime.rectOn.y + instance.rectBtnFinishDay.center.y);
		case TutorialTarget.btnMap: return new Vector2(instance.posBtnMap.rectOn.center.x, instance.posBtnMap.rectOn.center.y);
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Applies a popup button to the front popup by type, then plays the button sound, even when
	/// the queue is empty. Most types slide out; some stay open depending on the button.
	/// </summary>
	static void ClosePopup(ButtonID _lastButton)
	{
		if (instance.activPopups.Count > 0)
		{
			if (instance.activPopups[0].type == PopupType.animalStats)
			{
				// The animal type comes from the selected box, or from the new animal when no box
				// is selected; it is taken before the accommodation, which clears the new animal.
				AnimalType statsType = ParkManager.actAnimalBox != null ? ParkManager.actAnimalBox.animalType : ParkManager.newAnimal.animalType;
				if (ParkManager.actAnimalBox == null)
				{
					ParkManager.OnAccommodationAccepted(true);
				}
				Tutorial.OnAction(ActionType.closeAnimalStats, statsType);
				instance.activPopups[0].pos.SetOnOff(false);
			}
			else if (instance.activPopups[0].type == PopupType.adoption)
			{
				if (_lastButton == ButtonID.yes)
				{
					// Yes and no answer the request. Close only slides the popup out without
					// answering.
					ParkManager.OnRequestAccepted(true);
				}
				else if (_lastButton == ButtonID.no)
				{
					ParkManager.OnRequestAccepted(false);
				}
				instance.activPopups[0].pos.SetOnOff(false);
			}
			else if (instance.activPopups[0].type == PopupType.decoShop)
			{
				// The shop closes only if DecoShop.OnClose agrees; otherwise it stays open and no
				// tutorial action is reported.
				if (DecoShop.OnClose())
				{
					instance.activPopups[0].pos.SetOnOff(false);
					Tutorial.OnAction(ActionType.closeShop, AnimalType.none);
				}
			}
			else if (instance.activPopups[0].type == PopupType.achievements)
			{
				instance.activPopups[0].pos.SetOnOff(false);
				Tutorial.OnAction(ActionType.closeAchievements, AnimalType.none);
			}
			else if (instance.activPopups[0].type == PopupType.store)
			{
				// Restore keeps the store open while the restore runs; any other button closes it.
				if (_lastButton == ButtonID.restore)
				{
					Store.RestoreTransactions();
				}
				else
				{
					instance.activPopups[0].pos.SetOnOff(false);
				}
			}
			else if (instance.activPopups[0].type == PopupType.tutor)
			{
				instance.activPopups[0].pos.SetOnOff(false);
				Tutorial.OnAction(ActionType.closeTutor, AnimalType.none);
			}
			else if (instance.activPopups[0].type == PopupType.box_store)
			{
				// Buy keeps the box store open during the purchase; any other button closes it.
				if (_lastButton == ButtonID.buy)
				{
					Store.OnBuy(ParkManager.lastSelectedAnimalType);
				}
				else
				{
					instance.activPopups[0].pos.SetOnOff(false);
				}
			}
			else if (instance.activPopups[0].type == PopupType.clockout)
			{
				instance.activPopups[0].pos.SetOnOff(false);
				// Closing the day-complete popup starts the next day.
				DayManager.StartNewDay();
			}
			else if (instance.activPopups[0].type == PopupType.map)
			{
				instance.activPopups[0].pos.SetOnOff(false);
				Tutorial.OnAction(ActionType.closeMap, AnimalType.none);
			}
			else
			{
				instance.activPopups[0].pos.SetOnOff(false);
			}
		}
		Game.PlayButtonSound();
	}

	/// <summary>
	/// Buttons recorded in lastButton. Only the names matter to the code here, not their numeric
	/// values.
	/// </summary>
	enum ButtonID
	{
		home,
		shop,
		achievements,
		truck,
		zoo,
		tutor,
		play,
		close,
		yes,
		no,
		store,
		finishDay,
		buy,
		map,
		restore
	}
}
