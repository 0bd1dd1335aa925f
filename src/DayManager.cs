/*
 * Runs the in-game day clock and the countdown to animal events, decides when the player may clock
 * out, and saves this state as a string. StartNewDay resets the clock and starts the first
 * countdown. While the game is in the ingame state, Update advances the clock and the countdown,
 * and starts a park animal event when the countdown runs out. OnRelevantAction sets the clock-out
 * flag, and FinishDay saves the game and shows the clockout popup. The static methods all go
 * through the instance stored in Awake.
 */
using UnityEngine;
using System;
using System.Text;

public class DayManager : ISavedata {
	/// <summary>
	/// Day length in seconds of Time.deltaTime; GetRelDayTime divides by it, and ReadyToFinish
	/// turns true once dayTime reaches it.
	/// </summary>
	public float		secondsPerDay	= 28800f;
	/// <summary>
	/// Minimum dayTime before OnRelevantAction allows clocking out outside the tutorial.
	/// </summary>
	public float 		clockoutSecondsMin = 60f;
	public float		animalDelayMin;
	public float		animalDelayMax;
	/// <summary>
	/// Subtracted once per possible animal event in StartAnimalCounter, so a fuller park gets
	/// shorter waits, down to animalDelayMin.
	/// </summary>
	public float		animalDelayMalusPerBox = 2.5f;
	public AudioClip	sndClockout;

	private float dayTime;
	private float animalCounter;
	private static DayManager instance;

	private bool		readyToFinish;

	public static int	numDays			{ get; protected set; }
	public static string labelDay		{ get; protected set; }
	public static float	totalPlayTime	{ get; protected set; }

	void Awake() {
		instance = this;
		Savegame.AddClass (this);
	}

	void Start() {      
	}
   
	void Update () {
		if (Game.state != Game.GameState.ingame)
			return;

		var delta = Time.deltaTime;

		// After the day length is reached Update returns early, so the animal countdown also
		// pauses until dayTime is reset.
		if (dayTime < secondsPerDay) {
			dayTime += delta;
		} else return;
		// The countdown runs only once a day has started (numDays > 0) and stops as soon as
		// clock-out is allowed.
		if (animalCounter > 0 && numDays >0 && readyToFinish == false ) {
			animalCounter -= delta;
			if( animalCounter <= 0 ) {
				// During the tutorial no event fires; the countdown is pushed back by 5 s and
				// checked again.
				if( Tutorial.isActive == false )
					ParkManager.StartAnimalEvent();
				else
					ExtendAnimalCounter();
			}
		}
	}

	public static void StartNewDay() {
		numDays++;
		labelDay = LocaManager.GetString("LABEL_DAY") + " " + numDays.ToString();
		instance.dayTime = 0;
		instance.readyToFinish = false;

		// The first event of a day comes 15 to 25 s after the start, whatever animalDelayMin/Max
		// are set to.
		instance.animalCounter = UnityEngine.Random.Range(15f,25f);

		ActionCounter.OnAction(ActionType.startNewDay);
		FocusManager.ReleaseFocus( null );
		FocusManager.Lock( false );
	}

	public static void FinishDay() {
		// If the tutorial does not permit finishing, only the tutor popup is shown and no state
		// changes.
		if( Tutorial.CheckFinishDay() ) {
			Savegame.Save();
			ParkManager.OnDayFinished();

			CamControl.SetStartPosition();
			ActionCounter.OnAction(ActionType.finishedDay);
			// readyToFinish is left set here; StartNewDay clears it.
			instance.dayTime = 0;
			HUD.ShowPopup( PopupType.clockout );
			instance.audio.PlayOneShot( instance.sndClockout );
		} else {
			HUD.ShowPopup( PopupType.tutor );
		}
	}

	public static bool ReadyToFinish() {
		return instance.readyToFinish || instance.dayTime >= instance.secondsPerDay;
	}

	public static void StartAnimalCounter() {
		// Random delay in [min,max] (0 with no animals), minus the malus per possible event, never
		// below animalDelayMin. Example: min 10, max 30, roll 20, 4 events at 2.5 gives 10 and is
		// kept; with 6 events it gives 5 and is raised to 10.
		instance.animalCounter = ParkManager.GetNumAnimals() == 0 ? 0 : UnityEngine.Random.Range(instance.animalDelayMin, instance.animalDelayMax);
		instance.animalCounter -= instance.animalDelayMalusPerBox * ParkManager.GetNumPossibleAnimalEvents();
		if( instance.animalCounter < instance.animalDelayMin )
			instance.animalCounter = instance.animalDelayMin;
	}

	public static void ExtendAnimalCounter() {
		instance.animalCounter += 5;
	}

	public override string GetSaveData () {
		string _out = string.Empty;

		// Layout is dayTime|animalCounter|numDays|totalPlayTime|flag; SetSaveData reads fields by
		// this position.
		_out += dayTime.ToString();
		_out += "|" + animalCounter.ToString();
		_out += "|" + numDays.ToString();
		_out += "|" + totalPlayTime.ToString();
		_out += "|" + (readyToFinish ? "1" : "0"); 

		return _out;
	}

	public override void SetSaveData (char _version, string _in) {
		// A zero char version or empty data means a new game: numDays is reset so StartNewDay
		// begins day 1.
		if (_version == 0 || string.IsNullOrEmpty(_in)) {
			numDays = 0;
			StartNewDay();
		} else switch (_version) {
			// Every version is parsed with this one layout.
			case '1':
			default: {
				var _splitData = _in.Split('|');

				if( _splitData.Length > 0 ) {
					dayTime = Convert.ToSingle( _splitData[0] );
					animalCounter = Convert.ToSingle( _splitData[1] );
					numDays = Convert.ToInt32( _splitData[2] );
					totalPlayTime = Convert.ToSingle(_splitData[3]);
					readyToFinish = _splitData[4][0] == '1';
					// The label is not saved, so it is rebuilt from the loaded day number.
					labelDay = LocaManager.GetString("LABEL_DAY") + " " + numDays.ToString();
				}
				break;
			}
		}
	}

	public static float GetRelDayTime() {
		// Fraction of the day elapsed, e.g. 14400 / 28800 = 0.5.
		return instance.dayTime / instance.secondsPerDay;
	}

	public static void SetEvening() {
		// Jumping to the day's end makes ReadyToFinish true and freezes the clock and the animal
		// countdown in Update.
		instance.dayTime = instance.secondsPerDay;
	}

	public static void OnRelevantAction() {
		if( instance.readyToFinish == false && ParkManager.newAnimal == null && ParkManager.requestedBox < 0 ) { // no important things to do any more

			// The tutorial waives the minimum time, but CheckFinishDay must still agree; Tutorial
			// is then told that clock-out is allowed.
			if( Tutorial.CheckFinishDay() && (Tutorial.isActive || instance.dayTime >= instance.clockoutSecondsMin) ) {
				instance.readyToFinish = true;
				Tutorial.OnAction(ActionType.clockoutAllowed, AnimalType.none);
			}
		}
	}
}
