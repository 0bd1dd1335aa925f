using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Runs the scene's TutState steps one after the other; a step ends when its requiredAction is
/// reported. Saved as two '|'-separated fields: step index, finished flag.
/// </summary>
public class Tutorial : ISavedata {
	public List<TutState>	steps;
	public GUIStyle			stylePointer;

	private static Tutorial instance;

	private int				actStep = -1;
	private bool			finished;
	private bool			stepStarted;
	private bool			popupPending;
	private float			popupCounter;
	private BoxCollider		targetCollider;

	public static string actText	{ get; protected set; }

	/// <summary>
	/// False outside the tutorial and during a step with pretendInactive.
	/// </summary>
	public static bool isActive {
		get { return IsRunning() && !instance.steps[instance.actStep].pretendInactive; }
	}

	void Awake() {
		instance = this;
		actText = string.Empty;
		Savegame.AddClass(this);
	}

	void Update() {
		if( Game.state != Game.GameState.ingame || !Savegame.loaded )
			return;

		// The first step (or the saved one) begins only once the park is loaded and in game.
		if( IsRunning() && !stepStarted ) {
			BeginStep();
		}

		// The popup waits for its delay and for the popup queue to be empty; an open tutor popup
		// already shows the new text.
		if( popupPending ) {
			popupCounter -= Time.deltaTime;
			if( popupCounter <= 0 ) {
				if( HUD.GetActivePopup() == PopupType.tutor ) {
					popupPending = false;
				} else if( HUD.counterBgPopup <= 0 ) {
					popupPending = false;
					HUD.ShowPopup(PopupType.tutor);
				}
			}
		}

		if( IsRunning() && stepStarted )
			KeepInBox(steps[actStep]);
	}

	void OnGUI() {
		if( !IsRunning() || !stepStarted || Game.state != Game.GameState.ingame || HUD.IsPopupActive() )
			return;

		GuiScaling.SetScaling(true);
		Vector2 pos;
		if( GetPointerPos(steps[actStep].target, out pos) ) {
			Rect r = new Rect(pos.x - 0.5f * stylePointer.fixedWidth + stylePointer.margin.left, pos.y - 0.5f * stylePointer.fixedHeight + stylePointer.margin.top, stylePointer.fixedWidth, stylePointer.fixedHeight);
			GUI.Label(r, GUIContent.none, stylePointer);
		}
		GuiScaling.SetScaling(false);
	}

	static bool IsRunning() {
		return instance != null && !instance.finished && instance.steps != null && instance.actStep >= 0 && instance.actStep < instance.steps.Count;
	}

	public static void OnAction(ActionType _action) {
		OnAction(_action, AnimalType.none);
	}

	public static void OnAction(ActionType _action, AnimalType _type) {
		// Actions reported before the step has begun (e.g. while loading) do not count.
		if( !IsRunning() || !instance.stepStarted || instance.steps[instance.actStep].requiredAction != _action )
			return;

		instance.EndStep();
		instance.actStep++;
		if( instance.actStep < instance.steps.Count )
			instance.BeginStep();
		else
			instance.Finish();
	}

	void BeginStep() {
		TutState s = steps[actStep];
		stepStarted = true;
		Debug.Log("Tutorial: step " + actStep + " (" + s.requiredAction.ToString() + ")");

		actText = string.IsNullOrEmpty(s.loca) ? string.Empty : LocaManager.GetString(s.loca);
		popupCounter = s.popupDelay;
		popupPending = !string.IsNullOrEmpty(s.loca);

		switch( s.tutorialAction ) {
		case TutorialAction.startFirstTransporter:
			StartTransporter(0);
			break;
		case TutorialAction.startSecondTransporter:
			// specialAnimals[1] is housed silently by ParkManager on a new game.
			StartTransporter(2);
			break;
		case TutorialAction.forceRequestSquirrel:
			ParkManager.ForceRequest(AnimalType.squirrel);
			break;
		case TutorialAction.endTutorial:
			Finish();
			return;
		}

		Inventory.SetTab(s.inventoryTab);
		Inventory.Highlight(s.highlightedItem);
		if( s.particles != null )
			s.particles.Play();

		targetCollider = s.target == TutorialTarget.skunkbox ? ParkManager.GetTutorialTarget(s.target) : null;

		KeepInBox(s);
	}

	void EndStep() {
		if( steps[actStep].particles != null )
			steps[actStep].particles.Stop();
		targetCollider = null;
	}

	void Finish() {
		if( IsRunning() && stepStarted )
			EndStep();
		finished = true;
		Debug.Log("Tutorial: finished");
		Inventory.Highlight(null);
		ActionCounter.OnAction(ActionType.tutorialDone);
	}

	void StartTransporter(int _index) {
		if( AnimalData.instance.specialAnimals.Length <= _index ) {
			Debug.LogError("Tutorial: no special animal " + _index);
			return;
		}
		ParkManager.StartSpecialTransporter(AnimalData.instance.specialAnimals[_index]);
	}

	/// <summary>
	/// Brings the player back into the tutorial box when out of the allowed boxes, unless a popup,
	/// the van or a camera move is in progress.
	/// </summary>
	void KeepInBox(TutState _step) {
		if( !_step.inTutorialBox || _step.btnBackActive )
			return;
		if( ParkManager.actAnimalBox != null && IsBoxAllowed(ParkManager.actAnimalBox) )
			return;
		if( HUD.IsPopupActive() || CamControl.state == CamState.transporter || CamControl.IsZooming() )
			return;

		ParkManager.EnterTutorialBox();
	}

	static AnimalBox GetTutorialBox() {
		for( int i = 0; i < ParkManager.instance.houses.Length; i++ ) {
			if( ParkManager.instance.houses[i].animalType == AnimalType.squirrel && ParkManager.instance.houses[i].boxes.Length > 0 )
				return ParkManager.instance.houses[i].boxes[0];
		}
		return null;
	}

	bool GetPointerPos(TutorialTarget _target, out Vector2 _pos) {
		_pos = Vector2.zero;
		switch( _target ) {
		case TutorialTarget.none:
		case TutorialTarget.tabFood:
			return false;
		case TutorialTarget.skunkbox:
			if( targetCollider == null || ParkManager.actAnimalBox != null || Camera.main == null )
				return false;
			Vector3 p = Camera.main.WorldToScreenPoint(targetCollider.transform.TransformPoint(targetCollider.center));
			if( p.z <= 0 )
				return false;
			_pos = new Vector2(p.x / GuiScaling.factor, (Screen.height - p.y) / GuiScaling.factor);
			return true;
		case TutorialTarget.btnTransporter:
			if( ParkManager.newAnimal == null || !ParkManager.newAnimal.ready )
				return false;
			break;
		case TutorialTarget.btnZoo:
			if( ParkManager.requestedBox < 0 )
				return false;
			break;
		case TutorialTarget.btnClockout:
			if( !DayManager.ReadyToFinish() )
				return false;
			break;
		}
		_pos = HUD.GetButtonCenter(_target);
		return true;
	}

	public static bool IsAllowedAction(ActionType _action) {
		if( !IsRunning() )
			return true;

		TutState s = instance.steps[instance.actStep];
		return _action == s.requiredAction || (_action == ActionType.enterBox && s.target == TutorialTarget.skunkbox);
	}

	public static bool IsBoxAllowed(AnimalBox _box) {
		if( !IsRunning() )
			return true;
		if( _box == null )
			return false;
		// A step that points at the skunk box leads there only.
		if( instance.targetCollider != null )
			return instance.targetCollider.gameObject == _box.gameObject;

		return _box == GetTutorialBox();
	}

	/// <summary>
	/// In the tutorial the day may only end at a step that leads to the clock-out.
	/// </summary>
	public static bool CheckFinishDay() {
		if( !IsRunning() )
			return true;

		TutState s = instance.steps[instance.actStep];
		return s.requiredAction == ActionType.finishedDay || s.requiredAction == ActionType.clockoutAllowed || s.target == TutorialTarget.btnClockout || s.btnClockoutActive;
	}

	public static bool IsBackButtonActive() {
		return !IsRunning() || instance.steps[instance.actStep].btnBackActive;
	}

	public static bool IsMapButtonActive() {
		return !IsRunning() || instance.steps[instance.actStep].btnMapActive;
	}

	public static bool IsAchievementsButtonActive() {
		return !IsRunning() || instance.steps[instance.actStep].btnAchievementsActive;
	}

	public static bool IsShopButtonActive() {
		return !IsRunning() || instance.steps[instance.actStep].btnShopActive;
	}

	public override string GetSaveData () {
		string _out = string.Empty;

		_out += actStep.ToString();
		_out += "|" + (finished ? "1" : "0");

		return _out;
	}

	public override void SetSaveData (char _version, string _in) {
		stepStarted = false;
		popupPending = false;

		// Version 0 or empty data is a new game: the tutorial starts at its first step.
		if (_version == 0 || string.IsNullOrEmpty(_in)) {
			actStep = 0;
			finished = steps.Count == 0;
		} else switch (_version) {
			case '1':
			default: {
				var _splitData = _in.Split('|');

				actStep = Convert.ToInt32( _splitData[0] );
				finished = (_splitData.Length > 1 && _splitData[1] == "1") || actStep < 0 || actStep >= steps.Count;
				break;
			}
		}
	}
}
