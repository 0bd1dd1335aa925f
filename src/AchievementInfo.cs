using UnityEngine;

/// <summary>
/// An achievement: it counts action for animal, and each entry of counts is one tier. loca is
/// the title's loca id; loca + "_DESC" is the tier text, with %s for the count.
/// </summary>
[System.Serializable]
public class AchievementInfo
{
	public string loca;
	public ActionType action;
	public AnimalType animal;
	public AchievementCount[] counts;

	[HideInInspector]
	public string title;
}
