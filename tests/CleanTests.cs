using System.Linq;
using Xunit;

public class CleanTests
{
	// Job 8, as far as a straight drag reaches: after an adoption the box is dirty (dirt, bucket) and the spade
	// slides in; a spade drag through a pile that ends away from the bucket picks the pile up and puts it back
	// (after it has faded out), so the same drag picks it up again; no pile reached the bucket, so nothing is
	// swept and the hose stays in.
	[Fact]
	public void SpadeDragBesideTheBucketPutsThePileBack()
	{
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 28\nclick 60 265\nwait 3\nclick 372 524\nwait 2\ngui\nfind SkunkBox1_Dirt1\nfind SkunkBox1_Bucket\n" +
			"drag 512 708 573 100 2.5\nwait 1\ndrag 512 708 573 100 2.5\nwait 1\nfind SkunkBox1_Hose\ngui\n", "--no-tutorial", "--seed", "1");
		string[] parts = output.Substring(output.IndexOf("[event] AnimalAdoption")).Split("[find] SkunkBox1_Dirt1 421 403");
		Assert.Equal(2, parts.Length);
		Assert.Contains("texture \"\" style=btn_spade (462,658,100,100)", parts[0]);
		Assert.Contains("[find] SkunkBox1_Bucket 737 442", parts[1]);
		Assert.Equal(2, parts[1].Split('\n').Count(l => l.Trim() == "[sound] drag"));
		Assert.DoesNotContain("[sound] drop", parts[1]);
		Assert.DoesNotContain("sweepBox", parts[1]);
		string end = parts[1].Substring(parts[1].IndexOf("[find] SkunkBox1_Hose not found"));
		Assert.Contains("texture \"\" style=btn_spade (462,658,100,100)", end);
	}
}
