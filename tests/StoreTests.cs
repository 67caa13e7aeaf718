// The coin store, the refill popup and sbMainController's paid purchases.
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the coin store's packs and the refill popup, both unpaid and paid. A purchase fails
/// unless `StoreManager.PayNextPurchase` is called first.
/// </summary>
public class StoreTests
{
	const string S = "Camera/PopupStore(Clone)/";
	const string R = "Camera/PopupRefillDropBank(Clone)/";

	static string Text(string path)
	{
		return Play.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>The store from the main menu, its packs dragged to pack n.</summary>
	static void OpenStore(int n)
	{
		Play.ToMainMenu();
		Play.Tap("Camera/MenuMain(Clone)/Store");
		// Packs are 300 units apart, so pack 3 needs a drag of -600.
		UICamera.Drag(Play.Find(S + "Content/Packs"), -300 * (n - 1));
		Play.Run(1);
	}

	/// <summary>The refill popup from the world selection's drop bank, with that many drops.</summary>
	static void OpenRefill(int drops)
	{
		Play.ToMainMenu();
		// As with coins, `UpdateDropBank` takes a change, so this sets the bank to exactly
		// `drops`.
		sbGameData.Instance.UpdateDropBank(drops - sbGameData.Instance.dropsInBank, false);
		Play.Tap("Camera/MenuMain(Clone)/Play");
		Assert.Equal(drops + "/20", Text("DropBank(Clone)/Drops"));
		// The coin counter shows the balance with thousands separators.
		Assert.Equal(sbGameData.Instance.userCoins.ToString("N0"), Text("CoinsCounter(Clone)/Coins"));
		Play.Tap("DropBank(Clone)");
	}

	[Fact]
	public void StoreShowsPacksAndAnswersUnpaid()
	{
		OpenStore(1);
		Assert.Equal(4, Play.Find(S + "Content/Packs").transform.childCount);
		Assert.Equal("Handful of coins", Text(S + "Title"));
		Assert.Equal("$0.99", Text(S + "Buttons/Purchase/Label"));
		// A drag of -900 brings the fourth and last pack into view.
		UICamera.Drag(Play.Find(S + "Content/Packs"), -900);
		Play.Run(1);
		Assert.Equal("Chest of coins", Text(S + "Title"));
		Assert.Equal("$19.99", Text(S + "Buttons/Purchase/Label"));
		int coins = sbGameData.Instance.userCoins;
		Play.Tap(S + "Buttons/Purchase");
		Assert.Equal("The purchase could not be completed.", NativeBridge.openAlert.message);
		// After a failed purchase the loading indicator is hidden, and the store, its button and
		// the coin balance are all unchanged.
		Assert.False(Play.Find("PopupStore(Clone)").GetComponent<sbPopupStore>().loading.activeSelf);
		Play.Find(S + "Content/Packs");
		Play.Find(S + "Buttons/Purchase");
		Assert.Equal(coins, sbGameData.Instance.userCoins);
	}

	[Fact]
	public void PaidPackThreeAddsItsCoins()
	{
		OpenStore(3);
		Assert.Equal("Bag of coins", Text(S + "Title"));
		Assert.Equal("$9.99", Text(S + "Buttons/Purchase/Label"));
		int coins = sbGameData.Instance.userCoins;
		// Only the next purchase succeeds. Pack 3 adds 600 coins.
		StoreManager.PayNextPurchase();
		Play.Tap(S + "Buttons/Purchase");
		Assert.Equal("Thank you for your purchase!", NativeBridge.openAlert.message);
		Assert.Equal(coins + 600, sbGameData.Instance.userCoins);
	}

	[Fact]
	public void RefillShowsPriceAndAnswersUnpaid()
	{
		OpenRefill(5);
		Assert.Equal("$0.99", Text(R + "Buttons/Refill/Price"));
		Play.Tap(R + "Buttons/Refill");
		Assert.Equal("The purchase could not be completed.", NativeBridge.openAlert.message);
		Assert.Equal(5, sbGameData.Instance.dropsInBank);
		Play.Find(R + "Buttons/Refill");
		// The failure alert is answered with "0" before Home is tapped, and Home then closes the
		// popup.
		Play.Answer("0");
		Play.Tap(R + "Buttons/Home");
		Assert.Null(GameObject.Find("PopupRefillDropBank(Clone)"));
	}

	[Fact]
	public void PaidRefillFillsTheBankToItsMaximum()
	{
		OpenRefill(5);
		StoreManager.PayNextPurchase();
		Play.Tap(R + "Buttons/Refill");
		Assert.Equal("Thank you for your purchase!", NativeBridge.openAlert.message);
		// A paid refill fills the bank to 20 and closes the popup.
		Assert.Equal(20, sbGameData.Instance.dropsInBank);
		Assert.Equal("20/20", Text("DropBank(Clone)/Drops"));
		Assert.Null(GameObject.Find("PopupRefillDropBank(Clone)"));
	}
}
