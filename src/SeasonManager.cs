/*
 * Decides whether the configured seasonal event is active by comparing the current date, held as a
 * year/month/day GameTime, with a start date for each season. Start sets the date from the clock
 * or from an inspector override, and UpdateDate refreshes it when the day changes.
 */
using UnityEngine;

[System.Serializable]
public class GameTime
{
	public int year;
	public int month;
	public int day;
	
	public GameTime()
	{
		
	}
	
	public GameTime(System.DateTime _time)
	{
		year = _time.Year;
		month = _time.Month;
		day = _time.Day;
	}
	
	public GameTime(GameTime _time)
	{
		year = _time.year;
		month = _time.month;
		day = _time.day;
	}
}

public class SeasonManager : MonoBehaviour
{
	public GameTime overrideDate;
	public bool useOverrideDate;
	
	public int seasonYear = 2013;
	public int monthStartEaster = 4;
	public int dayStartEaster = 19;
	
	static public GameTime actDate { get; protected set; }
	
	public Season season;
	
	static private SeasonManager instance;
	
	
	// Use this for initialization
	void Start()
	{
		instance = this;
		actDate = useOverrideDate ? new GameTime(overrideDate) : new GameTime(System.DateTime.Now);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	static public void UpdateDate()
	{
		GameTime time = new GameTime(System.DateTime.Now);
		
		// Only the day of the month is compared, and an override date is replaced as soon as the
		// real day differs.
		if(time.day != actDate.day)
		{
			actDate = time;
		}
	}
	
	static public bool IsSeasonActive(Season _season)
	{
		// Only the one season chosen in the inspector can be active.
		if(instance.season != _season)
			return false;
		
		switch(_season)
		{
			case Season.christmas:
				// Active from December of seasonYear onward, including every later year.
				return actDate.year > instance.seasonYear || (actDate.year == instance.seasonYear && actDate.month >= 12);
				
			case Season.easter:
				// Active from the start day onward. With the defaults of 19 April 2013, 18 April
				// is false, 19 April is true, and any later month or year is true.
				if(actDate.year > instance.seasonYear)
					return true;
				
				if(actDate.year < instance.seasonYear)
					return false;
				
				if(actDate.month > instance.monthStartEaster)
					return true;
				
				if(actDate.month < instance.monthStartEaster)
					return false;
				
				return (actDate.day >= instance.dayStartEaster);
				
		}
		
		// Any other season value counts as active whenever it is the selected one.
		return true;
	}
	
}
