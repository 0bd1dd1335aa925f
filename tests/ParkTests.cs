using System.Linq;
using Xunit;

public class ParkTests
{
	const string play = "wait 4\nclick 512 384\n";

	// The lines of a run after Play that hold one of the keys, in order.
	static string[] Trace(string _output, params string[] _keys)
	{
		return _output.Substring(_output.IndexOf("[log] PLAY")).Split('\n').Select(l => l.Trim()).Where(l => _keys.Any(k => l.Contains(k))).ToArray();
	}

	static int[] Point(string _find)
	{
		string[] p = _find.Split(' ');
		return new[] { int.Parse(p[2]), int.Parse(p[3]) };
	}

	// A slow drag scrolls the camera, which drifts on after the release; a pinch changes its height; a click on the
	// achievements button over the box's centre opens the popup and does not enter the box; a click beside it enters a box
	// (zoom to its camera target, the other house hidden, the box collider off so the clipboard inside answers); swipes enter
	// the neighbours; the back button and Escape leave to the box's leave pose; the camera stops at moveRect's edge.
	[Fact]
	public void DragPinchEnterSwipeAndLeaveBoxes()
	{
		string output = Example.Run(Example.NewDataFolder(), play + "wait 2\nfind SkunkBox1\ndrag 500 400 580 300 2\nfind SkunkBox1\nwait 3\nfind SkunkBox1\n" +
			"pinch 380\nwait 1\nfind SkunkBox1\nclick 980 115\nwait 1\ngui\nclick 984 40\nwait 1\n" +
			"click 930 125\nwait 3\nfind SkunkBox2\nfind SquirrelBox1\ndrag 300 400 600 400 0.2\nwait 3\nfind SkunkBox1\nclick 787 473\nwait 1\ngui\nclick 772 174\nwait 1\n" +
			"click 979 285\nwait 3\nfind SkunkBox1\nclick 512 289\nwait 3\ndrag 700 400 400 400 0.2\nwait 3\nkey Escape\nwait 3\nfind SkunkBox2\n" +
			"drag 700 400 400 400 2\nwait 3\nfind SkunkBox1\ndrag 700 400 400 400 2\nwait 3\nfind SkunkBox1\n", "--no-tutorial", "--seed", "3");
		string[] t = Trace(output, "[find]", "CamState", "Action: enterBox", "Action: leaveBox", "style=achievements_header", "style=stats_name");
		int[] start = Point(t[0]), dragged = Point(t[1]), drifted = Point(t[2]), pinched = Point(t[3]);
		Assert.Equal(new[] { 805, 358 }, start);
		Assert.True(dragged[0] > start[0] && dragged[1] < start[1] && drifted[0] > dragged[0], string.Join(" | ", t));
		// The pinch lowered the camera: the box went up and out, its centre under the achievements button (944,90,70,70).
		Assert.True(pinched[1] < drifted[1] - 50 && pinched[0] >= 944 && pinched[0] < 1014 && pinched[1] >= 90 && pinched[1] < 160, t[3]);
		Assert.Equal(new[] {
			t[0], t[1], t[2], t[3],
			"[gui] texture \"\" style=achievements_header (362,10,300,60)",
			"[log] Action: enterBox", "[log] CamState: box", "[find] SkunkBox2 512 279", "[find] SquirrelBox1 not found",
			"[log] Action: leaveBox", "[log] Action: enterBox", "[log] CamState: box", "[find] SkunkBox1 512 279",
			"[gui] label \"Stinky\" style=stats_name (232,154,300,40)",
			"[log] CamState: free", "[log] Action: leaveBox", "[find] SkunkBox1 512 289",
			"[log] Action: enterBox", "[log] CamState: box", "[log] Action: leaveBox", "[log] Action: enterBox", "[log] CamState: box",
			"[log] CamState: free", "[log] Action: leaveBox", "[find] SkunkBox2 512 289",
			t[t.Length - 1], t[t.Length - 1],
		}, t);
		// The first of the last two drags reached moveRect's right edge, so the second moved nothing.
		Assert.True(Point(t[t.Length - 1])[0] < 512);
	}

	// The day's animal timer sends a van; the truck button shows once it has arrived; it turns the camera to the van,
	// the van opens and the stats popup shows the new animal; closing it houses the animal in the free box of its house,
	// enters that box and gives its XP, and the van drives off.
	[Fact]
	public void VanDeliversAnimalIntoFreeBox()
	{
		string output = Example.Run(Example.NewDataFolder(), play + "wait 19\nfind Van(Clone)\ngui\nwait 11\ngui\nclick 60 185\nwait 3\nfind Van(Clone)\ngui\n" +
			"click 772 174\nwait 0.5\ngui\nwait 3\nfind Van(Clone)\nfind SquirrelBox1\n", "--no-tutorial", "--seed", "7");
		Assert.Equal(new[] {
			"[find] Van(Clone) 512 509", "[sound] transporter", "[gui] button \"\" style=btn_truck (10,150,100,70)",
			"[log] CamState: transporter", "[find] Van(Clone) 512 380",
			"[gui] label \"Nutmeg\" style=stats_name (232,154,300,40)",
			"[gui] slider \"0.013\" style=stats_weight (362,234,300,20)", "[gui] slider \"0.374\" style=stats_wellness (362,274,300,20)",
			"[gui] slider \"0.56\" style=stats_health (362,314,300,20)", "[gui] slider \"0.32\" style=stats_condition (362,354,300,20)",
			"[gui] label \"Flu\" style=stats_affliction (362,434,300,30)",
			"[log] squirrel added to box SquirrelBox1", "[log] Action: enterBox", "[log] CamState: box",
			"[gui] label \"+20\" style=xp_star (472,158,80,40) alpha=0.64",
			"[find] Van(Clone) not found", "[find] SquirrelBox1 512 279",
		}, Trace(output, "[find]", "[sound] transporter", "btn_truck", "CamState", "stats_name", "slider", "style=stats_affliction ", "added to box Squirrel", "Action: enterBox", "xp_star"));
	}

	// The healthy skunk gets a request; its button enters the box with the request text; no keeps the animal and
	// counts the denial; the next request's yes lets it go with the adoption gold and XP, and the box is left dirty.
	[Fact]
	public void AdoptionRequestDeniedThenAccepted()
	{
		string output = Example.Run(Example.NewDataFolder(), play + "wait 30\ngui\nclick 60 265\nwait 3\ngui\nclick 652 524\nwait 1\ngui\nfind Skunk(Clone)\n" +
			"key Escape\nwait 30\nclick 60 265\nwait 3\nclick 372 524\nwait 1\ngui\nwait 4\nfind Skunk(Clone)\nfind SkunkBox1_Dirt1\n", "--no-tutorial", "--seed", "6");
		string[] t = Trace(output, "[find]", "[sound] zoo", "btn_zoo", "adoption_text", "Action: enterBox", "Action: leaveBox", "Action: adoptionDenied", "style=money", "xp_star");
		Assert.Equal(new[] {
			"[sound] zoo", "[gui] label \"0\" style=money (210,15,90,20)", "[gui] button \"\" style=btn_zoo (10,230,100,70)",
			"[log] Action: enterBox", "[gui] label \"0\" style=money (210,15,90,20)",
			"[gui] label \"A kind family would like to adopt Stinky.\" style=adoption_text (262,234,500,150)",
			"[log] Action: adoptionDenied", "[gui] label \"0\" style=money (210,15,90,20)", "[find] Skunk(Clone) 512 420",
			"[log] Action: leaveBox", "[sound] zoo", "[log] Action: enterBox", "[gui] label \"120\" style=money (210,15,90,20)", t[13],
			"[find] Skunk(Clone) not found", "[find] SkunkBox1_Dirt1 421 403",
		}, t);
		Assert.StartsWith("[gui] label \"+30\" style=xp_star", t[13]);
	}
}
