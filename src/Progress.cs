/*
 * Tracks the player's level, experience and money as static values backed by one registered
 * instance, which supplies the sounds, GUI settings and per-level XP curve. AddXP and AddMoney
 * change the totals and play sounds; AddXP also spawns a FlyingXP effect and handles level-ups.
 * Awake must run before any static call, because those calls read the instance. The four totals
 * round-trip through the savegame as one pipe-separated string.
 */
using UnityEngine;

public class Progress : ISavedata
{
	public static int level { get; protected set; }
	public static int xp { get; protected set; }
	public static float progress { get; protected set; }
	/// <summary>
	/// Fraction 0..1 of the goal for the next level, recomputed after every XP change and after
	/// loading.
	/// </summary>
	public static float visibleXp = 0;

	public static int money { get; protected set; }
	public static int moneyTotal { get; protected set; }
	
	
	public float barFillTime;
	public float barClearTime;
	private float bellCounter;
	private float barFillSpeed;
	
	public GUIStyle styleStar;
	public GUIStyle styleMoney;
	
	public float timeFlyingXP;
	public float offsetFlyingXP;
	public float wayFlyingXP;
	
	public GUIStyle styleLevel;
	public Vector2 offsetLevel;
	
	public GUIStyle styleGiftCounter;
	public Vector2 offsetGiftCounter;
	public GUIStyle styleProgressCounter;
	public Vector2 offsetProgressCounter;
	
	public AudioClip soundLevelUp;
	public AudioClip soundXP;
	public AudioClip soundGold;
	
	public float maxSizeFactor;
	
	static private Progress instance;
	
	// Use this for initialization
	void Awake ()
	{
		// Every static method goes through this instance, and registering with Savegame lets Load
		// and Save reach GetSaveData and SetSaveData.
		instance = this;
		
		DontDestroyOnLoad(this);
		
		Savegame.AddClass(this);
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	static public void AddXP(int _xp)
	{
		if(_xp == 0)
			return;
		
		GameObject obj = new GameObject();
		FlyingXP comp = (FlyingXP)obj.AddComponent(typeof(FlyingXP));
		
		Vector2 pos = Game.WorldToScreenPoint(Vector3.zero);
		pos.y += instance.offsetFlyingXP;
		
		xp += _xp;
		instance.trackXP += _xp;
		
		// One call raises the level by at most one, and XP left after subtracting the threshold
		// stays in xp. Example: at level 0 with 50 XP, adding 20 gives 70, which is at least 60,
		// so level becomes 1 and xp becomes 10.
		if(xp >= instance.GetXpForLevel(level + 1))
		{
			
			xp -= instance.GetXpForLevel(level + 1);
			
			level += 1;
			
			// Runs for next levels below 20, for every tenth level, and for every fifth level
			// below 50; next level 25 qualifies, 55 does not.
			if(level + 1 < 20 || (level + 1) % 10 == 0 || ((level + 1) % 5 == 0 && level + 1 < 50))
			{
				// Dividing by 0.6, rounding and scaling by 0.01 gives totalPlayTime/60 to two
				// decimals, so 90 becomes 1.5.
				float time = Mathf.Round(DayManager.totalPlayTime / 0.6f) * 0.01f;
				FlurryHandler.LogEvent("Level " + (level + 1), "playedMinutes", time.ToString());
				
				Tutorial.OnAction(ActionType.levelUp);
				
				DecoShop.CountNew();
			}
			
			instance.audio.PlayOneShot(instance.soundLevelUp);
		}
		else
			instance.audio.PlayOneShot(instance.soundXP);
		
		visibleXp = Mathf.Clamp01((float)xp / instance.GetXpForLevel(level + 1));
		
		comp.Setup(_xp, pos, instance.wayFlyingXP, instance.timeFlyingXP, instance.styleStar);
	}
	
	int GetXpForLevel(int _level)
	{
		// The needed XP grows quadratically as 55 + 5·level², so level 1 needs 60 and level 4
		// needs 135.
		return 55 + _level * 5 * _level;
	}
	
	override public string GetSaveData()
	{
		// The format is xp|level|money|moneyTotal, and SetSaveData reads the fields back by this
		// position.
		string data = string.Empty;
		
		data += xp.ToString();
		data += '|';
		
		data += level.ToString();
		data += '|';
		
		data += money.ToString();
		data += '|';
		
		data += moneyTotal.ToString();
		
		return data;
	}
	
	override public void SetSaveData(char _version, string _in)
	{
		// Version '\0' or an empty string means there is no stored data, so the current values
		// stay.
		if(_version == 0 || string.IsNullOrEmpty(_in))
			return;
		
		string[] dataArray = _in.Split(new char[]{'|'});
		
		xp = System.Convert.ToInt32(dataArray[0]);
		level = System.Convert.ToInt32(dataArray[1]);
		
		money = System.Convert.ToInt32(dataArray[2]);
		moneyTotal = System.Convert.ToInt32(dataArray[3]);
		
		DecoShop.CountNew();
		
		visibleXp = Mathf.Clamp01((float)xp / instance.GetXpForLevel(level + 1));
	}
	
	/// <summary>
	/// Sums XP added since the last GetAndResetTrackXP call, which hands the sum to the caller and
	/// starts again at zero.
	/// </summary>
	int trackXP;
	
	public int GetAndResetTrackXP()
	{
		int returnValue = trackXP;
		trackXP = 0;
		
		return returnValue;
	}
	
	static public void AddMoney(int _value)
	{
		money += _value;
		
		// A negative value lowers money without sound and without touching moneyTotal, so
		// moneyTotal counts only earnings.
		if(_value > 0)
		{
			instance.audio.PlayOneShot(instance.soundGold);
			
			moneyTotal += _value;
			
			ActionCounter.OnMoney(_value);
		}
		
	}
	
	static public bool SpendMoney(int _value)
	{
		// When money is short, it returns false and leaves money unchanged.
		if(money >= _value)
		{
			money -= _value;
			
			return true;
		}
		
		return false;
	}
	

	
}
