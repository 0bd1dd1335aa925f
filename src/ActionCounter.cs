/*
 * Counts player actions per action type and animal type, awards XP and adoption gold, and turns
 * those counts into achievement tiers that the player claims for money in a scrollable list. Each
 * OnAction-style entry point bumps the shared static count table and then calls CheckAchievements.
 * That call latches tiers as done, tallies unclaimed ones in numNew and can rebuild the display
 * order. Draw relies on the rect arrays that OnShow built for the current sorted list. Clicking a
 * claimable row stores the selection and requests focus, and OnGetFocus then pays the reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionCounter : IScrollableWindow 
{
	/// <summary>
	/// Number of tiers that are done but not yet collected; CheckAchievements recounts it from
	/// scratch and OnGetFocus lowers it by one per claim.
	/// </summary>
	public static int numNew { get; protected set; }

	public ActionInfo[] actions;
	public AchievementInfo[] achievements;
	public AdoptionGold[] adoptionGold;

	public GUIStyle[] stylesBG;
	public GUIStyle styleMoney;
	public GUIStyle styleTitle;

	public AudioClip soundAchievement;
	
	private static ActionCounter instance;

	/// <summary>
	/// Indexed [ActionType][AnimalType]. The AnimalType.all column also receives every increment
	/// made for a concrete type, and the earnMoney/none cell sums money rather than counting
	/// events.
	/// </summary>
	private static int[][] count;

	private static int selectedAchievement;
	private static int selectedIndex;

	private static Rect[] rectsAchievement;
	private static Rect[] rectsTitle;
	private static Rect[] rectsMoney;

	private static List<SortedEntry> sortedAchievements;

	private void Start()
	{
		rectGroup = new Rect(0, 0, GuiScaling.scaledWidth, stylesBG[0].margin.top + (stylesBG[0].fixedHeight + stylesBG[0].margin.bottom) * achievements.Length);
		scrolling = 0;
		
		for (int i = 0; i < achievements.Length; i++)
		{
			achievements[i].title = LocaManager.GetString(achievements[i].loca);
			for (int j = 0; j < achievements[i].counts.Length; j++)
			{
				// Each tier's text is the shared "_DESC" string with "%s" replaced by that tier's
				// target, so a tier with count 50 shows 50.
				achievements[i].counts[j].text = LocaManager.GetString(achievements[i].loca + "_DESC").Replace("%s", achievements[i].counts[j].count.ToString());
			}
		}
		
		Savegame.AddClass(this);

	}

	private void Awake()
	{
		instance = this;

		count = new int[(int)ActionType.numActions][];
		for (int i = 0; i < (int)ActionType.numActions; i++)
		{
			count[i] = new int[(int)AnimalType.numTypes];
		}
	}
	
	public static void Draw(float _fade)
	{
		GUI.color = new Color(1, 1, 1, _fade);

		Rect r = new Rect(instance.rectGroup);
		r.y += instance.scrolling;

		GUI.BeginGroup(r);
		for (int i = 0; i < sortedAchievements.Count; i++)
		{
			AchievementInfo a = instance.achievements[sortedAchievements[i].achievement];
			AchievementCount c = a.counts[sortedAchievements[i].tier];
			
			// Collected tiers are plain labels, done ones are clickable and show their reward, and
			// the rest show their text only.
			if (c.collected)
			{
				GUI.Label(rectsAchievement[i], c.text, instance.stylesBG[(int)StyleType.BGClaimed]);
			}
			else if (c.done)
			{
				if (GUI.Button(rectsAchievement[i], c.text, instance.stylesBG[(int)StyleType.BGClaim]))
				{
					if (!instance.buttonLocked)
					{
						// The selection is stored before focus is requested because OnGetFocus
						// reads it to decide which tier to pay.
						selectedAchievement = sortedAchievements[i].achievement;
						selectedIndex = sortedAchievements[i].tier;
						FocusManager.RequestFocus(instance.gameObject, FocusPriority.Immediate);
					}
				}
				GUI.Label(rectsMoney[i], c.reward.ToString(), instance.styleMoney);
			}
			else
			{
				GUI.Label(rectsAchievement[i], c.text, instance.stylesBG[(int)StyleType.BG]);
			}
			GUI.Label(rectsTitle[i], a.title, instance.styleTitle);
		}
		GUI.EndGroup();

		GUI.color = Color.white;
	}
	
	public void OnGetFocus()
	{
		// Checking collected first means a repeated focus does not pay the same tier twice.
		if (!achievements[selectedAchievement].counts[selectedIndex].collected)
		{
			achievements[selectedAchievement].counts[selectedIndex].collected = true;
			Tutorial.OnAction(ActionType.collectAchievement, AnimalType.none);
			numNew -= 1;
			Progress.AddMoney(achievements[selectedAchievement].counts[selectedIndex].reward);
		}
		
		FocusManager.ReleaseFocus(this.gameObject);
		Game.PlayButtonSound();
	}

	#region Action

	public static void OnAction(ActionType _action, AnimalType _type, float _factor)
	{
		Debug.Log("Action: " + _action.ToString());
		
		FlurryHandler.LogEvent(_action.ToString(), "animal", _type.ToString());

		// Every call counts once here whatever _factor is; the factor only scales XP.
		count[(int)_action][(int)_type] += 1;
		
		Tutorial.OnAction(_action, _type);

		// Concrete types also feed the all column, so achievements on AnimalType.all see the total
		// across types; none is not added there.
		if (_type != AnimalType.none)
		{
			count[(int)_action][(int)AnimalType.all] += 1;
		}

		instance.SetXP(_action, _factor);

		CheckAchievements(true);

		switch (_action)
		{
		case ActionType.giveFood: case ActionType.giveWater: case ActionType.giveLitter:
		case ActionType.giveMedication: case ActionType.cleanBox:
			DayManager.OnRelevantAction();
			break;
		}
	}

	public static void OnAction(ActionType _action, AnimalType _type)
	{
		OnAction(_action, _type, 1);
	}

	public static void OnAction(ActionType _action)
	{
		OnAction(_action, AnimalType.none, 1);
	}

	private void SetXP(ActionType _action, float _factor)
	{
		for (int i = 0; i < actions.Length; i++)
		{
			if (actions[i].type == _action)
			{
				Progress.AddXP(Mathf.RoundToInt(actions[i].xp * _factor));
				break;
			}
		}
	}

	public static void OnMoney(int _value)
	{
		// Money is summed here, so earnMoney achievement targets are amounts, not event counts.
		count[(int)ActionType.earnMoney][(int)AnimalType.none] += _value;
		
		CheckAchievements(true);
	}

	public static void OnAnimalAccommodation(AnimalInfo _data, bool _silent)
	{
		count[(int)ActionType.animalAccepted][(int)_data.animalType] += 1;
		count[(int)ActionType.animalAccepted][(int)AnimalType.all] += 1;

		// A silent accommodation updates the counts only, with no logging, XP or achievement
		// check.
		if (!_silent)
		{
			FlurryHandler.LogEvent("AnimalAccommodation", "animal", _data.animalType.ToString());

			instance.SetXP(ActionType.animalAccepted, 1);
			
			CheckAchievements(true);
		}
	}

	public static void OnAnimalAdoption(Animal _animal)
	{
		FlurryHandler.LogEvent("AnimalAdoption", "animal", _animal.type.ToString());

		count[(int)ActionType.animalAdopted][(int)_animal.type] += 1;
		count[(int)ActionType.animalAdopted][(int)AnimalType.all] += 1;

		// Gold comes from the first entry for this animal type; with no entry none is paid.
		for (int i = 0; i < instance.adoptionGold.Length; i++)
		{
			if (instance.adoptionGold[i].animal == _animal.type)
			{
				Progress.AddMoney(instance.adoptionGold[i].gold);
				break;
			}
		}
		
		Tutorial.OnAction(ActionType.animalAdopted, _animal.type);

		instance.SetXP(ActionType.animalAdopted, 1);
				
		CheckAchievements(true);
	}

	#endregion

	#region Savegame

	/// <summary>
	/// Format: per achievement one "1-" or "0-" per tier, achievements joined by "|", then "&amp;",
	/// then one "|"-separated row of counts per action, rows joined by "&amp;". Two achievements
	/// with two and one tiers, first tier collected, begin "1-0-|0-&amp;".
	/// </summary>
	public override string GetSaveData()
	{
		string data = string.Empty;

		for (int i = 0; i < achievements.Length; i++)
		{
			for (int j = 0; j < achievements[i].counts.Length; j++)
			{
				data += achievements[i].counts[j].collected ? "1" : "0";
				data += "-";
			}
			if (i + 1 < achievements.Length)
			{
				data += "|";
			}
		}
		data += "&";

		for (int i = 0; i < (int)ActionType.numActions; i++)
		{
			for (int j = 0; j < (int)AnimalType.numTypes; j++)
			{
				data += count[i][j].ToString();
				if (j + 1 < (int)AnimalType.numTypes)
				{
					data += "|";
				}
			}
			if (i + 1 < (int)ActionType.numActions)
			{
				data += "&";
			}
		}
		
		return data;
	}
	
	public override void SetSaveData(char _version, string _in)
	{
		// Without usable data the counts stay zero, but achievements are still evaluated so the
		// sorted list exists.
		if (_version == 0 || string.IsNullOrEmpty(_in))
		{
			CheckAchievements(true);

			return;
		}

		string[] inData = _in.Split('&');
		
		if (inData.Length > 0)
		{
			string[] savedAchievements = inData[0].Split('|');
			for (int i = 0; i < savedAchievements.Length; i++)
			{
				if ((i >= achievements.Length) || (string.IsNullOrEmpty(savedAchievements[i])))
				{
					continue;
				}
				
				// The trailing "-" after each flag leaves an empty last part, which the empty
				// check skips; parts beyond the current achievements or tiers are ignored.
				string[] savedCounts = savedAchievements[i].Split('-');
				
				for (int j = 0; j < savedCounts.Length; j++)
				{
					if ((j >= achievements[i].counts.Length) || (string.IsNullOrEmpty(savedCounts[j])))
					{
						continue;
					}
					
					achievements[i].counts[j].collected = savedCounts[j][0] == '1';
				}
			}
			
			for (int i = 0; i < inData.Length - 1; i++)
			{
				string[] savedCount = inData[i + 1].Split('|');
				for (int j = 0; j < savedCount.Length; j++)
				{
					count[i][j] = Convert.ToInt32(savedCount[j]);
				}
			}
		}
		
		CheckAchievements(true);
	}
	#endregion

	/// <summary>
	/// A tier becomes done once its achievement's action/animal counter reaches the tier's count;
	/// done is only ever set here, never cleared. The achievement sound plays only when numNew
	/// rises above its previous value.
	/// </summary>
	public static void CheckAchievements(bool _sort)
	{
		int numNewBefore = numNew;
		numNew = 0;

		if (_sort)
		{
			sortedAchievements = new List<SortedEntry>();
		}

		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = 0; j < instance.achievements[i].counts.Length; j++)
			{
				if (!instance.achievements[i].counts[j].done && (count[(int)instance.achievements[i].action][(int)instance.achievements[i].animal] >= instance.achievements[i].counts[j].count))
				{
					instance.achievements[i].counts[j].done = true;
				}

				if (instance.achievements[i].counts[j].done && !instance.achievements[i].counts[j].collected)
				{
					numNew += 1;
				}
			}
		}

		if (numNew > numNewBefore)
		{
			instance.audio.PlayOneShot(instance.soundAchievement);
		}
		
		if (!_sort)
		{
			return;
		}

		// rebuild list
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = 0; j < instance.achievements[i].counts.Length; j++)
			{
				// First pass: every claimable tier, so waiting rewards sit at the top of the list.
				if (instance.achievements[i].counts[j].done && !instance.achievements[i].counts[j].collected)
				{
					sortedAchievements.Add(new SortedEntry(i, j));
				}
			}
		}
		
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			// Second pass walks tiers top down and adds only the highest collected tier of each
			// achievement.
			for (int j = instance.achievements[i].counts.Length - 1; j >= 0; j--)
			{
				if (instance.achievements[i].counts[j].collected)
				{
					sortedAchievements.Add(new SortedEntry(i, j));
					break;
				}
			}
		}
		
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = 0; j < instance.achievements[i].counts.Length; j++)
			{
				// Third pass adds each achievement's first tier not yet done. Example: tiers
				// 10/50/100, counter 60, tier 0 collected gives tier 1, then tier 0, then tier 2.
				if (!instance.achievements[i].counts[j].done)
				{
					sortedAchievements.Add(new SortedEntry(i, j));
					break;
				}
			}
		}
	}
	
	public static void OnShow(bool _show)
	{
		instance.delta = 0;
		instance.enabled = _show;

		if (_show)
		{
			instance.scrolling = 0;
			CheckAchievements(true);

			// Rows start below the top margin and are centered: a scaled width of 1024 with a
			// fixed width of 800 gives x = 112.
			float yOffset = instance.stylesBG[0].margin.top;
			float xOffset = (GuiScaling.scaledWidth - instance.stylesBG[0].fixedWidth) * 0.5f;
			instance.rectGroup = new Rect(0, 0, GuiScaling.scaledWidth, instance.stylesBG[0].margin.top + (instance.stylesBG[0].fixedHeight + instance.stylesBG[0].margin.bottom) * sortedAchievements.Count);

			rectsAchievement = new Rect[sortedAchievements.Count];
			rectsMoney = new Rect[sortedAchievements.Count];
			rectsTitle = new Rect[sortedAchievements.Count];

			for (int i = 0; i < sortedAchievements.Count; i++)
			{
				rectsAchievement[i] = new Rect(xOffset, yOffset, instance.stylesBG[0].fixedWidth, instance.stylesBG[0].fixedHeight);
				
				yOffset += instance.stylesBG[0].fixedHeight + instance.stylesBG[0].margin.bottom;
				
				rectsMoney[i] = new Rect(rectsAchievement[i].x + instance.styleMoney.margin.left, rectsAchievement[i].y + instance.styleMoney.margin.top, instance.styleMoney.fixedWidth, instance.styleMoney.fixedHeight);
				rectsTitle[i] = new Rect(rectsAchievement[i].x + instance.styleTitle.margin.left, rectsAchievement[i].y + instance.styleTitle.margin.top, instance.styleTitle.fixedWidth, instance.styleTitle.fixedHeight);
			}


		}
	}

	/// <summary>
	/// Passing AnimalType.all gives the total accepted across types, since every concrete
	/// acceptance also increments that column.
	/// </summary>
	public static int GetNumAnimalsOverall(AnimalType _type)
	{
		return count[(int)ActionType.animalAccepted][(int)_type];
	}
}
