using System.IO;
using UbiBI.PlugIn.Billing;
using UnityEngine;
using Xunit;

public class StoreTests
{
	// The marmot box is neither free nor bought, so a click opens its store popup; the validated product
	// shows its Buy button; the purchase ends unpaid, the popup stays with its Buy button, and the van skips the locked house.
	[Fact]
	public void LockedBoxOpensStoreAndUnpaidPurchaseKeepsItLocked()
	{
		string output = Example.Run(Example.NewDataFolder(),
			"wait 4\nclick 512 384\nwait 2\nclick 512 237\nwait 2\ngui\nclick 512 524\nwait 1\ngui\nclick 772 224\n" +
			"wait 30\nclick 60 185\nwait 10\nclick 772 174\nwait 3\n", "--no-tutorial", "--seed", "7");
		Assert.Contains("[log] OnProductValidated: animal_marmot\n", output);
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

[Collection("scene")]
public class StoreSceneTests
{
	// In-process: the store popup's restore leaves the product validated and not bought; once this test marks
	// it paid, Buy unlocks the marmots, and a later run on a copy of the saved data enters the marmot box.
	[Fact]
	public void RestoreKeepsProductUnboughtAndPaidPurchaseUnlocksThroughSaveAndLoad()
	{
		if (Game.state != Game.GameState.ingame) Game.SetNextState(Game.GameState.ingame);
		HUD.ShowPopup(PopupType.store);
		Store.RestoreTransactions();
		SceneFixture.RunUntil(Time.time + 0.2f);
		StoreItemInfo item = Store.GetItem(AnimalType.marmot);
		Assert.True(item.validated && !item.bought && !ParkManager.IsAnimalAvailable(AnimalType.marmot));
		HUD.ClosePopup(PopupType.store);

		BillingTestAccess.MarkPaidForTest("animal_marmot");
		Store.OnBuy(AnimalType.marmot);
		SceneFixture.RunUntil(Time.time + 0.2f);
		Assert.True(item.bought && ParkManager.IsAnimalAvailable(AnimalType.marmot));
		Savegame.Save();
		string data = Example.NewDataFolder();
		foreach (string f in Directory.GetFiles(Application.persistentDataPath)) File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
		// The shared scene gets its locked marmots back for the other tests.
		ParkManager.RemoveAvailableAnimalType(AnimalType.marmot);

		string output = Example.Run(data, "wait 4\nclick 512 384\nwait 2\nclick 512 237\nwait 1\n", "--no-tutorial");
		Assert.Contains("[log] Purchased: 'animal_marmot' Amount: 1", output);
		Assert.Contains("[event] enterBox animal=marmot", output);
	}
}
