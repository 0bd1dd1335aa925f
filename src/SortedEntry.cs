/// <summary>
/// A row of the achievement list: the achievement's index and the index of its tier.
/// </summary>
public class SortedEntry
{
	public int achievement;
	public int tier;

	public SortedEntry(int _achievement, int _tier)
	{
		achievement = _achievement;
		tier = _tier;
	}
}
