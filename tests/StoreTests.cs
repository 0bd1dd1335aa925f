using Xunit;

public class StoreTests
{
	// Job 13: the marmot box is neither free nor bought, so a click opens its store popup; the validated product
	// shows its Buy button; the purchase ends unpaid, the popup stays with its Buy button, and the van skips the locked house.
	[Fact]
	public void LockedBoxOpensStoreAndUnpaidPurchaseKeepsItLocked()
	{
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 2\nclick 512 237\nwait 2\ngui\nclick 512 524\nwait 1\ngui\nclick 772 224\n" +
			"wait 24\nclick 60 185\nwait 10\nclick 772 174\nwait 3\n", "--no-tutorial", "--seed", "3");
		Assert.Contains("[log] OnProductValidated: animal_marmot;$0.99", output);
		string[] buy = output.Split("[log] purchasement not successful: animal_marmot");
		Assert.Equal(2, buy.Length);
		foreach (string part in buy)
		{
			Assert.Contains("label \"Marmot house\" style=box_store_title (262,204,500,50)", part);
			Assert.Contains("label \"Unlock the marmots for your park.\" style=box_store_desc", part);
			Assert.Contains("button \"0.99\" style=box_store_buy (412,494,200,60)", part);
		}
		Assert.Contains("[log] squirrel added to box SquirrelBox1", buy[1]);
		Assert.DoesNotContain("marmot added", output);
	}
}
