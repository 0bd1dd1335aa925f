using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests
{
	// A new game plays the scene's tutorial (welcome, the special van, bowl, food and medicine for
	// Pip in the tutorial box, back button, the forced squirrel request) with the other buttons locked
	// until their step; then free play: an animal event, the map, every button unlocked; the finished
	// tutorial stays finished after the clock-out's save and a second run.
	[Fact]
	public void NewGamePlaysTheTutorialThenFreePlay()
	{
		string data = Example.NewDataFolder();
		const string close = "click 722 728\nwait 2\n";
		string first = Example.Run(data,
			"wait 4\nclick 512 384\nwait 3\ngui\n" + close + close + "wait 1\ngui\nclick 974 718\nwait 1\nclick 60 185\nwait 3\nclick 772 174\nwait 3\n" +
			close + "drag 220 713 370 282 2\nwait 3\n" + close + "drag 220 713 370 282 2\nwait 3\n" + close + "drag 450 713 512 420 2\nwait 3\n" +
			close + "click 979 285\nwait 4\n" + close + "wait 1\nclick 60 265\nwait 3\ngui\nclick 372 524\nwait 5\n" +
			close + "click 60 185\nwait 3\nclick 772 174\nwait 3\nclick 974 718\nwait 2\ngui\nclick 872 124\nwait 240\nclick 512 30\nwait 3\nclick 512 384\nwait 2\ngui\n",
			"--seed", "3");
		Assert.Equal("01234567", string.Concat(Regex.Matches(first, @"Tutorial: step (\d)").Select(m => m.Groups[1].Value)));
		string[] parts = first.Split("[log] Tutorial: finished");
		Assert.Equal(2, parts.Length);
		Assert.Contains("label \"Welcome to your animal rescue park!\" style=tutor_text", parts[0]);
		Assert.Contains("label \"\" style=btn_map (934,678,80,80) alpha=0.5", parts[0]);
		Assert.Contains("label \"\" style=tutorial_pointer (30,155,60,60)", parts[0]);
		Assert.DoesNotContain("style=map_close", parts[0]);
		Assert.Contains("[event] heal animal=squirrel", parts[0]);
		Assert.Contains("label \"\" style=adoption_no (592,494,120,60) alpha=0.5", parts[0]);
		Assert.Contains("[event] AnimalAdoption animal=squirrel", parts[0]);

		// Free play: the postponed animal event brings a van at once; the map opens.
		Assert.Contains("[log] squirrel added to box SquirrelBox2", parts[1]);
		Assert.Contains("button \"\" style=map_close", parts[1]);
		Assert.Contains("[log] SAVE!!!", parts[1]);
		string free = parts[1].Substring(parts[1].LastIndexOf("style=level"));
		foreach (string btn in new[] { "btn_map", "btn_back", "btn_achievements", "btn_shop" })
			Assert.Contains("button \"\" style=" + btn + " ", free);
		Assert.DoesNotContain("btn_tutor", free);

		string second = Example.Run(data, "wait 4\nclick 512 384\nwait 3\ngui\n", "--seed", "3");
		Assert.Contains("[log] LOAD!!!", second);
		Assert.DoesNotContain("Tutorial: step", second);
		Assert.Contains("button \"\" style=btn_shop ", second);
	}
}
