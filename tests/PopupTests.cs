using Xunit;

public class PopupTests
{
	// The map button opens the map popup and its close button closes it.
	[Fact]
	public void MapButtonOpensAndClosesTheMap()
	{
		string output = Example.Run(Example.NewDataFolder(), "wait 4\nclick 512 384\nwait 2\nclick 974 718\nwait 1\ngui\nclick 872 124\nwait 1\ngui\n", "--no-tutorial");
		string[] parts = output.Split("[sound] button");
		Assert.Contains("texture \"\" style=map", parts[2]);
		Assert.Contains("button \"\" style=map_close", parts[2]);
		Assert.DoesNotContain("style=map_close", parts[3]);
	}

	// In the tutorial the tutor button brings back the step's text.
	[Fact]
	public void TutorButtonShowsTheStepText()
	{
		string output = Example.Run(Example.NewDataFolder(), "wait 4\nclick 512 384\nwait 3\nclick 722 728\nwait 2\nclick 722 728\nwait 1\ngui\nclick 50 718\nwait 1\ngui\n", "--seed", "3");
		string[] parts = output.Split("[gui] label \"\" style=btn_map");
		Assert.DoesNotContain("style=tutor_text", parts[1]);
		Assert.Contains("button \"\" style=btn_tutor", parts[1]);
		Assert.Contains("label \"A van brings an animal in need. Tap the van button.\" style=tutor_text", parts[2]);
	}

	// The device's language picks the loca file through the mappings; an unsupported one falls back to English.
	[Theory]
	[InlineData("de_DE.UTF-8", "[log] loca mapping triggered: de -> en")]
	[InlineData("fr_FR.UTF-8", "[log] set locale: en (requested locale was: fr)")]
	public void DeviceLanguageChoosesTheLocaFile(string _lang, string _expected)
	{
		string output = Example.Run(Example.NewDataFolder(), "wait 4\nclick 512 384\nwait 1\ngui\n", "--no-tutorial", "LANG=" + _lang);
		Assert.Contains(_expected, output);
		Assert.Contains("label \"Day 1\" style=day", output);
	}
}
