using UnityEngine;
using Xunit;

[Collection("scene")]
public class SeasonTests
{
	// The scene's season is halloween on its override date 2013-10-31, so the deco tab shows the
	// pumpkin and not the easter egg.
	[Fact]
	public void OnlyItemsOfTheActiveSeasonShow()
	{
		string output = Example.Run(Example.NewDataFolder(), "wait 4\nclick 512 384\nwait 2\nclick 805 358\nwait 4\nclick 135 748\nwait 1\ngui\n", "--no-tutorial", "--seed", "3");
		Assert.Contains("texture \"\" style=item_pumpkin", output);
		Assert.DoesNotContain("easteregg", output);
	}

	// SeasonManager: only the configured season counts; easter from its start day in seasonYear on, christmas
	// from December on; other seasons have no date rule.
	[Fact]
	public void SeasonsFollowTheirDateRules()
	{
		SeasonManager manager = GameObject.Find("SeasonManager").GetComponent<SeasonManager>();
		bool Active(Season _season, int _year, int _month, int _day)
		{
			manager.season = _season;
			manager.overrideDate = new GameTime { year = _year, month = _month, day = _day };
			manager.SendMessage("Start");
			return SeasonManager.IsSeasonActive(_season);
		}
		try
		{
			Assert.False(Active(Season.easter, 2013, 4, 18));
			Assert.True(Active(Season.easter, 2013, 4, 19));
			Assert.False(Active(Season.easter, 2013, 3, 30));
			Assert.True(Active(Season.easter, 2013, 5, 1));
			Assert.False(Active(Season.easter, 2012, 12, 31));
			Assert.True(Active(Season.easter, 2014, 1, 1));
			Assert.False(Active(Season.christmas, 2013, 11, 30));
			Assert.True(Active(Season.christmas, 2013, 12, 1));
			Assert.True(Active(Season.halloween, 2000, 1, 1));
			Assert.False(SeasonManager.IsSeasonActive(Season.easter));
		}
		finally
		{
			Active(Season.halloween, 2013, 10, 31);
		}
	}
}
