/// <summary>
/// A row of the achievement list: a is the achievement's index, i the index of its tier.
/// </summary>
public class SortedEntry
{
	public int a;
	public int i;

	public SortedEntry(int _a, int _i)
	{
		a = _a;
		i = _i;
	}
}
