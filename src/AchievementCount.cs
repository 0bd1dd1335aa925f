using UnityEngine;

/// <summary>
/// One tier of an achievement: done once the action count reaches count, collected once its
/// reward has been claimed.
/// </summary>
[System.Serializable]
public class AchievementCount
{
	public int count;
	public int reward;

	[HideInInspector]
	public string text;
	[HideInInspector]
	public bool done;
	[HideInInspector]
	public bool collected;
}
