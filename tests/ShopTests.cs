using Xunit;

public class ShopTests
{
	// With the 100 gold of "Enter 1 boxes", the shop's park tab shows the statue locked until level 3
	// and the marmot tab disabled; the fountain goes through the confirm popup, the toy is cancelled once and
	// then bought; the banner opens its link. The fountain stands in the park, the toy is in the box's bar,
	// and both are still there in the next run. A tab change closes an open confirmation.
	[Fact]
	public void BoughtDecosAppearInParkAndInventory()
	{
		// Play, enter a box, claim "Enter 1 boxes" for 100 gold, leave the box.
		const string gold = "wait 4\nclick 512 384\nwait 2\nclick 805 358\nwait 3\nclick 979 125\nwait 1\nclick 512 249\nwait 1\nclick 984 40\nwait 1\nclick 979 285\nwait 3\n";
		string data = Example.NewDataFolder();
		string output = Example.Run(data, gold +
			"find Fountain\nclick 979 45\nwait 2\nclick 362 429\nwait 1\ngui\nclick 662 474\nwait 1\nclick 662 429\nwait 1\nclick 362 474\nwait 1\ngui\n" +
			"click 662 429\nwait 1\nclick 662 474\nwait 1\nclick 512 249\nwait 1\ngui\nclick 984 40\nwait 2\nfind Fountain\n" +
			"click 512 289\nwait 4\nclick 135 748\nwait 1\ngui\nclick 979 285\nwait 240\nclick 512 30\nwait 2\nclick 512 384\nwait 2\n",
			"--no-tutorial", "--seed", "3");
		string[] gui = output.Split("[gui] group \"\" style=progress_bg");
		Assert.Equal(5, gui.Length);
		Assert.Contains("[find] Fountain not found", gui[0]);
		Assert.Contains("label \"\" style=shop_locked (332,544,60,60)\n[gui] label \"3\" style=shop_level", gui[1]);
		Assert.Contains("button \"\" style=shop_tab (0,334,100,100)\n[gui] label \"\" style=shop_tab (0,444,100,100) alpha=0.5", gui[1]);
		Assert.Contains("label \"Do you want to buy this item?\" style=confirm_wnd", gui[1]);
		Assert.Contains("texture \"\" style=shop_fountain (302,294,120,120)\n[gui] label \"50\" style=confirm_costs", gui[1]);
		Assert.Equal(2, gui[1].Split("[log] Action: buyDeco").Length);
		// After the cancel: 50 left, no confirm popup.
		Assert.Contains("label \"50\" style=shop_money", gui[2]);
		Assert.DoesNotContain("confirm_wnd", gui[2]);
		Assert.Equal(2, gui[2].Split("[log] Action: buyDeco").Length);
		Assert.Contains("[url] https://example.com/news", gui[2]);
		Assert.Contains("label \"20\" style=shop_money", gui[3]);
		Assert.Equal(2, gui[3].Split("style=shop_bought").Length - 1);
		Assert.Contains("[find] Fountain 198 273", gui[3]);
		Assert.Contains("texture \"\" style=item_toy", gui[4]);

		string second = Example.Run(data, "wait 4\nclick 512 384\nwait 2\nfind Fountain\nclick 805 358\nwait 4\nclick 135 748\nwait 1\ngui\n", "--no-tutorial", "--seed", "3");
		Assert.Contains("[find] Fountain 512 338", second);
		Assert.Contains("texture \"\" style=item_toy", second);

		// Another tab clicked while the fountain's confirmation is open closes it: the squirrel tab's item is not offered.
		string tab = Example.Run(Example.NewDataFolder(),
			gold +
			"click 979 45\nwait 2\nclick 362 429\nwait 1\nclick 50 384\nwait 1\ngui\n", "--no-tutorial", "--seed", "3");
		string[] shown = tab.Split("[gui] group \"\" style=progress_bg");
		Assert.Contains("texture \"\" style=tab_squirrel_h", shown[^1]);
		Assert.DoesNotContain("confirm_wnd", shown[^1]);
	}
}
