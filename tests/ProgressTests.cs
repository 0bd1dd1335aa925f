using UnityEngine;
using Xunit;

public class ProgressTests
{
	const string adopt = "wait 4\nclick 512 384\nwait 28\nclick 60 265\nwait 3\nclick 372 524\n";

	// The adoption brings 120 gold and 30 XP shown as a flying "+30" that is gone 1.5 s later; buying
	// the toy costs 30 (and gives 5 XP); taking in the van's squirrel (20) makes 55 XP, still level 1; the
	// litter (5) reaches the 60 of level 1 and shows level 2.
	[Fact]
	public void RewardsFlyInMoneyFollowsAndLevelComesAtSixtyXp()
	{
		string output = Example.Run(Example.NewDataFolder(), adopt + "wait 0.5\ngui\n" +
			"click 979 45\nwait 1\nclick 662 429\nwait 1\nclick 662 474\nwait 1\nclick 984 40\nwait 1\ngui\n" +
			"click 979 285\nwait 23\nclick 60 185\nwait 10\nclick 772 174\nwait 0.5\ngui\nwait 6\ndrag 400 713 575 282 1.5\nwait 0.5\ngui\n",
			"--no-tutorial", "--seed", "1");
		string[] parts = output.Substring(output.IndexOf("[event] AnimalAdoption")).Split(new[] { "[event] buyDeco", "[event] AnimalAccommodation", "[event] giveLitter" }, System.StringSplitOptions.None);
		Assert.Equal(4, parts.Length);
		Assert.Contains("label \"120\" style=money", parts[0]);
		Assert.Contains("label \"+30\" style=xp_star", parts[0]);
		Assert.Contains("label \"90\" style=money", parts[1]);
		Assert.DoesNotContain("xp_star", parts[1]);
		Assert.Contains("label \"+20\" style=xp_star", parts[2]);
		Assert.Contains("label \"1\" style=level", parts[2]);
		Assert.Contains("[event] Level 2 ", parts[3]);
		Assert.Contains("label \"2\" style=level", parts[3]);
	}

	// The visitor achievement is claimed for 100, once; after the adoption the list shows the
	// claimable adoption first, then the collected visitor tier, then the next open tiers; claiming adds 150, once.
	[Fact]
	public void AchievementsAreSortedAndPayTheirRewardOnce()
	{
		string claim = "click 979 125\nwait 1\nclick 512 249\nwait 1\nclick 512 249\nwait 1\ngui\nclick 984 40\nwait 1\n";
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 2\nclick 805 358\nwait 3\n" + claim + "click 979 285\nwait 22\nclick 60 265\nwait 3\nclick 372 524\nwait 1\n" +
			"click 979 125\nwait 1\ngui\nclick 984 40\nwait 1\n" + claim, "--no-tutorial", "--seed", "2");
		string[] parts = output.Split("style=achievements_coin");
		Assert.Equal(4, parts.Length);
		// Claiming the only claimable entry leaves nothing new: leaving the box plays no achievement sound.
		Assert.DoesNotContain("[sound] achievement", parts[1].Substring(0, parts[1].IndexOf("[event] AnimalAdoption")));
		Assert.Contains("label \"100\" style=achievements_money", parts[0]);
		Assert.Contains("label \"Enter 1 boxes\" style=ach_claimed (212,209,600,80)", parts[0]);
		Assert.Contains("button \"Let 1 animals be adopted\" style=ach_claim (212,209,600,80)", parts[1]);
		Assert.Contains("label \"150\" style=ach_money (692,229,100,40)", parts[1]);
		Assert.Contains("label \"Enter 1 boxes\" style=ach_claimed (212,299,600,80)", parts[1]);
		Assert.Contains("label \"Enter 10 boxes\" style=ach_open (212,389,600,80)", parts[1]);
		Assert.Contains("label \"Feed 1 animals\" style=ach_open (212,479,600,80)", parts[1]);
		Assert.Contains("label \"Finish 1 days\" style=ach_open (212,569,600,80)", parts[1]);
		Assert.Contains("label \"220\" style=achievements_money", parts[1]);
		Assert.Contains("label \"370\" style=achievements_money", parts[2]);
		Assert.Contains("label \"Let 1 animals be adopted\" style=ach_claimed (212,299,600,80)", parts[2]);
	}
}

// The level rule: level n + 1 costs 55 + 5 * (n + 1)^2 XP, the rest is carried over, and one
// award gains one level at most.
[Collection("scene")]
public class LevelTests
{
	public LevelTests(SceneFixture _scene) { }

	[Fact]
	public void LevelCostsQuadraticXpAndCarriesTheRest()
	{
		int level = Progress.level;
		int cost = 55 + 5 * (level + 1) * (level + 1);
		Progress.AddXP(cost - Progress.xp - 1);
		Assert.Equal(level, Progress.level);
		Progress.AddXP(8);
		Assert.Equal(level + 1, Progress.level);
		Assert.Equal(7, Progress.xp);
		Progress.AddXP(10000);
		Assert.Equal(level + 2, Progress.level);
		Assert.Equal(10007 - (55 + 5 * (level + 2) * (level + 2)), Progress.xp);
	}
}
