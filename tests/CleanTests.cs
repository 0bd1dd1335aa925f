using System.Linq;
using Xunit;

public class CleanTests
{
	// After an adoption the box is dirty and the spade slides in; a pile dragged away from the bucket is put
	// back; piles dropped on the bucket are swept and the hose comes out; hosing both dirt patches cleans the box:
	// the hose, dirt and bucket go and the inventory comes back.
	[Fact]
	public void SpadeSweepsPilesIntoTheBucketAndTheHoseCleansTheBox()
	{
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 28\nclick 60 265\nwait 3\nclick 372 524\nwait 2\ngui\nfind SkunkBox1_Dirt1\n" +
			"drag 512 708 573 100 2.5\nwait 1\nfind SkunkBox1_Hose\ndrag 512 708 556 268 737 442 2\nwait 1\ndrag 512 708 596 268 737 442 2\nwait 1\nfind SkunkBox1_Hose\n" +
			"drag 405 403 437 403 5\nwait 1\ndrag 556 469 588 469 5\nwait 2\ngui\nfind SkunkBox1_Hose\nfind SkunkBox1_Dirt1\nfind SkunkBox1_Bucket\n", "--no-tutorial", "--seed", "1");
		string[] parts = output.Substring(output.IndexOf("[event] AnimalAdoption")).Split("[find] SkunkBox1_");
		Assert.Contains("texture \"\" style=btn_spade (462,658,100,100)", parts[0]);
		Assert.StartsWith("Dirt1 421 403", parts[1]);
		// The first drag ends away from the bucket: the pile goes back and nothing is swept.
		Assert.Contains("[sound] drag", parts[1]);
		Assert.DoesNotContain("[sound] drop", parts[1]);
		Assert.StartsWith("Hose not found", parts[2]);
		Assert.Equal(2, parts[2].Split('\n').Count(l => l.Trim() == "[sound] drop"));
		Assert.Contains("[log] Action: sweepBox", parts[2]);
		Assert.StartsWith("Hose 237 473", parts[3]);
		Assert.Contains("[log] Action: cleanBox", parts[3]);
		Assert.Contains("texture \"\" style=item_food", parts[3]);
		Assert.StartsWith("Hose not found", parts[4]);
		Assert.StartsWith("Dirt1 not found", parts[5]);
		Assert.StartsWith("Bucket not found", parts[6]);
	}
}
