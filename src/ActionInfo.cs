/// <summary>
/// XP that ActionCounter gives for one action type.
/// </summary>
[System.Serializable]
public class ActionInfo
{
	public ActionType type;
	public int xp;
}
