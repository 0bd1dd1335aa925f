using System.Linq;
using Xunit;

public class StartTests
{
	const string play = "wait 4\nclick 512 384\n";

	// Logo, Play, the HUD with level, money and day; Escape back to the start screen, and Escape there quits.
	[Fact]
	public void LogoThenPlayShowsHudAndEscapeReturnsAndQuits()
	{
		string output = Example.Run(Example.NewDataFolder(), "wait 1\ngui\nwait 3\ngui\nclick 512 384\nwait 2\ngui\nkey Escape\nwait 1\ngui\nkey Escape\nwait 1\ngui\n", "--no-tutorial");
		string[] parts = output.Split("[log] PLAY");
		Assert.Equal(2, parts.Length);
		Assert.Contains("label \"\" style=logo (128,0,768,768)", parts[0]);
		Assert.Contains("button \"\" style=btn_play (412,334,200,100)", parts[0]);
		string[] back = parts[1].Split("style=btn_play");
		Assert.Contains("label \"1\" style=level", back[0]);
		Assert.Contains("label \"0\" style=money", back[0]);
		Assert.Contains("label \"Day 1\" style=day", back[0]);
		Assert.DoesNotContain("style=level", back[1].Substring(back[1].IndexOf("[gui]")));
		// After the second Escape the program has quit, so the last gui command printed nothing more.
		Assert.Equal(2, back.Length);
	}

	// UIpos: the HUD panel slides from its off rect to its on rect at its speed, then stays.
	[Fact]
	public void HudPanelSlidesInAtItsSpeed()
	{
		string output = Example.Run(Example.NewDataFolder(), play + "gui\nwait 0.2\ngui\nwait 1\ngui\n", "--no-tutorial");
		int[] ys = output.Split('\n').Where(l => l.Contains("style=progress_bg"))
			.Select(l => int.Parse(l.Substring(l.LastIndexOf('(') + 1).Split(',')[1])).ToArray();
		Assert.Equal(3, ys.Length);
		Assert.True(ys[0] < ys[1] && ys[1] < 10, string.Join(",", ys));
		Assert.Equal(10, ys[2]);
	}
}
