using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ToolTests
{
	// F12 writes a PNG of ScreenshotTool's size, named by date, into <data>/Screenshots; the camera's fov and aspect come back, so the house stays on its pixel.
	[Fact]
	public void F12WritesDatedPngAndRestoresTheCamera()
	{
		string data = Example.NewDataFolder();
		string output = Example.Run(data, "wait 1\nfind SquirrelHouse\nkey F12\nfind SquirrelHouse\n", "--no-tutorial");
		string[] found = Regex.Matches(output, @"\[find\] SquirrelHouse .*").Select(m => m.Value).ToArray();
		Assert.Equal(2, found.Length);
		Assert.Equal(found[0], found[1]);
		string png = Assert.Single(Directory.GetFiles(Path.Combine(data, "Screenshots")));
		Assert.Matches(@"Screenshot_\d{8}_\d{6}\.png$", png);
		// IHDR: width 2048, height 1152
		Assert.Equal(new byte[] { 0, 0, 8, 0, 0, 0, 4, 128 }, File.ReadAllBytes(png)[16..24]);
	}

	// The FPS window is blank white until its first interval, then shows the frames per second in green (29 and above).
	[Fact]
	public void FpsWindowShowsFramesPerSecondInItsThresholdColour()
	{
		string output = Example.Run(Example.NewDataFolder(), "wait 0.2\ngui\nwait 0.5\ngui\n", "--no-tutorial");
		Assert.Contains("[gui] label \" fps\" style=label (8,8,64,32)\n", output);
		Assert.Contains("[gui] window \"\" style=window (8,8,64,32) color=0,1,0", output);
		Assert.Contains("[gui] label \"30.0 fps\" style=label (8,8,64,32) color=0,1,0", output);
	}
}
