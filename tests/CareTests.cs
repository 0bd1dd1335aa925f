using Xunit;

public class CareTests
{
	static string Between(string _text, string _from, string _to)
	{
		int a = _text.IndexOf(_from);
		return _text.Substring(a, _text.IndexOf(_to, a) - a);
	}

	// The van's squirrel (flu) housed in SquirrelBox1. Food is refused until the bowl holds it, then
	// takes 3 portions; the bowl shows as in use; a snack and the injection change the animal, the pill is
	// refused; the clipboard's stats popup shows the values before and after.
	[Fact]
	public void ItemsFillEquipmentAndChangeTheAnimal()
	{
		const string food = "drag 220 713 370 282 2\nwait 1\n", toAnimal = " 713 512 420 2\nwait 3\n";
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 30\nclick 60 185\nwait 8\nclick 772 174\nwait 6\nclick 787 473\nwait 1\ngui\nclick 772 174\nwait 1\n" +
			food + "click 135 748\nwait 1\n" + food + "gui\nclick 135 678\nwait 1\n" + food + food + food + food +
			"drag 490" + toAnimal + "click 135 713\nwait 1\ndrag 490" + toAnimal + "drag 310" + toAnimal + "click 787 473\nwait 1\ngui\n",
			"--no-tutorial", "--seed", "7");
		string[] gui = output.Split("[gui] group \"\" style=progress_bg");
		Assert.Equal(4, gui.Length);
		Assert.Contains("label \"Flu\" style=stats_affliction", gui[1]);
		Assert.Contains("slider \"0.013\" style=stats_weight", gui[1]);
		Assert.Contains("slider \"0.374\" style=stats_wellness", gui[1]);
		Assert.Contains("slider \"0.56\" style=stats_health", gui[1]);

		// Each part holds what one gui printed and what the game printed after it.
		Assert.DoesNotContain("[sound] drop_food", Between(gui[1], "[sound] button", "[log] Action: giveDeco"));
		Assert.Contains("style=item_bowl (180,673,80,80)\n[gui] label \"\" style=item_in_use (236,673,24,24)", gui[2]);
		Assert.Equal(3, gui[2].Split("[sound] drop_food").Length - 1);
		Assert.Contains("[log] Action: giveSnack", gui[2]);
		// The pill, the wrong medication, is refused without a sound; the injection heals.
		Assert.DoesNotContain("[sound] drop_", Between(gui[2], "Action: inventoryTabMed", "Action: heal"));
		Assert.Contains("[sound] drop_injection", gui[2]);
		// 3 portions and the snack add 0.1 each to the weight; the first portion 0.1 and the snack 0.2 to the wellness.
		Assert.Contains("slider \"0.413\" style=stats_weight", gui[3]);
		Assert.Contains("slider \"0.674\" style=stats_wellness", gui[3]);
		Assert.Contains("slider \"1\" style=stats_health", gui[3]);
		Assert.Contains("label \"Healthy\" style=stats_affliction_state", gui[3]);
	}

	// In SkunkBox1 a click on the skunk plays its touch reaction with hearts; a drag over it is stroke mode with
	// the stroke camera until the finger lifts; a click on the bed placed on the sleep spot sends it there.
	[Fact]
	public void TapStrokeAndDecoClickReachTheAnimal()
	{
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 2\nclick 805 358\nwait 4\nfind Skunk(Clone)\nclick 512 420\nwait 0.7\nfind fx_hearts(Clone)\nwait 1.3\ndrag 495 420 530 425 2\nwait 1\n" +
			"click 135 748\nwait 1\ndrag 400 713 680 350 2\nwait 1\nclick 680 350\nwait 4\nfind Skunk(Clone)\n",
			"--no-tutorial", "--seed", "3");
		string box = output.Substring(output.IndexOf("[find] Skunk(Clone) 512 420"));
		Assert.Contains("[log] Action: tapAnimal", box);
		Assert.Matches(@"\[find\] fx_hearts\(Clone\) -?\d+ \d+", box);
		Assert.Contains("[log] CamState: stroke\n[log] Action: strokeAnimal\n[event] strokeAnimal animal=skunk\n[sound] xp\n[log] CamState: box\n", box);
		Assert.Contains("[sound] drop_bed", box);
		Assert.Contains("[log] Action: decoInteraction", box);
		Assert.Contains("[find] Skunk(Clone) 686 313", box);
	}
}
