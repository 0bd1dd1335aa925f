using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class SaveTests
{
	// A new park with the special skunk; an achievement collected; the day ends at its
	// end, the clock-out writes the encrypted savegame, the night takes its loss and the popup starts
	// day 2; a second run, on a device with another language, loads what was saved.
	[Fact]
	public void FinishedDayIsSavedEncryptedAndLoadedBack()
	{
		string data = Example.NewDataFolder();
		string first = Example.Run(data,
			"wait 4\nclick 512 384\nwait 2\nclick 805 358\nwait 3\nclick 979 125\nwait 1\nclick 512 249\nwait 1\nclick 984 40\nwait 1\nclick 979 285\n" +
			"wait 200\ngui\nwait 40\ngui\nclick 512 30\nwait 2\ngui\nclick 512 384\nwait 2\ngui\nclick 805 358\nwait 3\nclick 787 473\nwait 1\ngui\n", "--no-tutorial", "--seed", "3", "LANG=de_DE.UTF-8");
		Assert.Contains("[log] skunk added to box SkunkBox1", first);
		string[] day = first.Split("[log] SAVE!!!");
		Assert.Equal(2, day.Length);
		// Before the day's end only the day label shows, then the clock-out button.
		Assert.DoesNotContain("style=btn_clockout", day[0].Substring(0, day[0].LastIndexOf("style=time_bg")));
		Assert.Contains("button \"\" style=btn_clockout", day[0]);
		Assert.Contains("button \"\" style=clockout", day[1]);
		Assert.Contains("label \"Day 2\" style=day", day[1]);
		Assert.Contains("label \"100\" style=money", day[1]);
		// The night took 0.2 of the skunk's weight and wellness.
		Assert.Contains("slider \"0.3\" style=stats_weight", day[1]);
		Assert.Contains("slider \"0.8\" style=stats_wellness", day[1]);

		string text = File.ReadAllText(Path.Combine(data, "savegame_full"), Encoding.Unicode);
		Assert.Equal('1', text[0]);
		Assert.DoesNotContain("Stinky", text);
		string saved = Regex.Match(first, @"ParkManager \(S\): (.*)").Groups[1].Value;
		Assert.Contains("Stinky&0&0&0.5&1&1&-1&", saved);

		string second = Example.Run(data, "wait 4\nclick 512 384\nwait 2\ngui\nclick 979 125\nwait 1\ngui\n", "--no-tutorial", "--seed", "3");
		Assert.Equal(saved, Regex.Match(second, @"ParkManager \(L\): (.*)").Groups[1].Value);
		Assert.Contains("[log] skunk added to box SkunkBox1", second);
		Assert.Contains("label \"100\" style=money", second);
		Assert.Contains("label \"Enter 1 boxes\" style=ach_claimed", second);
	}
	// A relevant action before clockoutSecondsMin, or while a request waits, does not allow the
	// clock-out; one after it, with nothing pending, does.
	[Fact]
	public void RelevantActionAfterTheMinimumTimeAllowsClockOut()
	{
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 2\nclick 805 358\nwait 4\nclick 135 748\nwait 1\ndrag 220 713 370 282 2\ndrag 310 713 465 282 2\n" +
			"click 135 678\nwait 1\ndrag 220 713 370 282 2\nwait 1\ngui\nwait 10\nclick 60 265\nwait 3\nclick 652 524\nwait 2\ndrag 310 713 465 282 2\nwait 1\ngui\n",
			"--no-tutorial", "--seed", "2");
		string[] parts = output.Split("[log] Action: adoptionDenied");
		Assert.Contains("[log] Action: giveFood", parts[0]);
		Assert.DoesNotContain("style=btn_clockout", parts[0]);
		Assert.Contains("[log] Action: giveWater", parts[1]);
		Assert.Contains("button \"\" style=btn_clockout", parts[1]);
	}
}
