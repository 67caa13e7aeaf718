/*
 * Checks the world selection, the level editor's world button, world 1's level map and the level
 * intro popup. Each test starts from `Play.ToMainMenu`, either directly or through `Map`. It sets
 * progress, coins and drops on `sbGameData`, then taps, drags or presses Escape. It asserts on
 * labels found by path, on the world buttons' animator state and on the current page. The path
 * prefixes `W`, `M`, `L` and `P` are joined with child names, so a renamed prefab breaks every
 * lookup that uses it.
 */
using UnityEngine;
using Xunit;

// World selection, the level editor's button, level selection, level intro.
public class MenuTests
{
	const string W = "Camera/MenuWorldSelection(Clone)/", M = "Camera/MenuLevelSelection(Clone)/";
	/// <summary>
	/// `L` takes a level number on its end: `L + 2` gives the path
	/// `.../World1(Clone)/Levels/Level2`.
	/// </summary>
	const string L = M + "World1(Clone)/Levels/Level", P = "Camera/PopupGameIntro(Clone)/";

	static sbGameData D { get { return sbGameData.Instance; } }
	/// <summary>
	/// `Text` goes through `Play.Find`, which throws with a dump of the screen when the path is
	/// missing. `On` uses `GameObject.Find`, so it can assert that something is absent without
	/// throwing.
	/// </summary>
	static string Text(string p) { return Play.Find(p).GetComponent<UILabel>().text; }
	static bool On(string p) { return GameObject.Find(p) != null; }
	static string Page() { return sbMainController.Instance.currentPage; }
	static void Back() { Input.PressKey(KeyCode.Escape); Play.Run(3); }
	// The world button's animator state: 0 locked, 1 unlocked, 2 complete.
	static object State(int w) { return Play.Find(W + "Worlds/World" + w).GetComponent<Animator>().parameters["state"]; }
	static sbLevelButton Btn(int n) { return Play.Find(L + n + "/LevelButton(Clone)").GetComponent<sbLevelButton>(); }

	// Main menu with world 0 done (its animation already seen), coins set, then world 1's map.
	static void Map(int coins)
	{
		Play.ToMainMenu();
		D.SetLevelTokens(0, 0, 2);
		D.ResetBossNotification();
		// `UpdateCoins` takes a change rather than a total, so subtracting the current balance
		// sets the balance to exactly `coins`. For example, with 100 held and `coins` of 50, the
		// change is -50.
		D.UpdateCoins(coins - D.userCoins);
		Play.Tap("Camera/MenuMain(Clone)/Play");
		Play.Tap(W + "Worlds/World1");
	}

	[Fact]
	public void WorldSelection()
	{
		Play.ToMainMenu();
		Play.Tap("Camera/MenuMain(Clone)/Play");
		// After the first launch, world 0 is unlocked but not complete, and none of its 2 tokens
		// are won.
		Assert.Equal(1, State(0));
		Assert.Equal("Tutorial", Text(W + "Title"));
		Assert.Equal("0/2", Text(W + "Tokens"));
		UICamera.Drag(Play.Find(W + "Worlds/World1"), -600);
		Play.Run(3);
		Assert.Equal("Green Hills", Text(W + "Title"));
		// Once world 1 is in view, its title replaces the tutorial's and the token counter is
		// hidden.
		Assert.False(On(W + "Tokens"));
		Play.Tap(W + "Worlds/World1");
		// World 1 is still locked, so tapping it leaves the page on world selection.
		Assert.Equal("MenuWorldSelection(Clone)", Page());
		Back();
		Assert.Equal("MenuMain(Clone)", Page());
		Play.Tap("Camera/MenuMain(Clone)/Play");
		Play.Tap(W + "Worlds/World0");
		// Tapping world 0 loads its first level directly, without a level map.
		Assert.NotNull(sbLevel.Instance);
		Assert.Equal(0, D.currentLevelId);
	}

	[Fact]
	public void WorldUnlockAndCompletion()
	{
		Play.ToMainMenu();
		D.SetLevelTokens(0, 0, 2);
		for (int i = 0; i < 4; i++)
		{
			// Levels 0 to 3 of world 1 get one token each, which leaves world 1 unlocked but not
			// complete.
			D.SetLevelTokens(1, i, 1);
		}
		Play.Tap("Camera/MenuMain(Clone)/Play");
		Play.Run(7);
		Assert.Equal(new object[] { 2, 1, 0 }, new[] { State(0), State(1), State(2) });
		Assert.Null(NativeBridge.openAlert);
		// A token on the fifth level completes world 1 and unlocks world 2. The alert that then
		// opens is answered with "0", after which `CanShowRateMyApp` is false.
		D.SetLevelTokens(1, 4, 1);
		Back();
		Play.Tap("Camera/MenuMain(Clone)/Play");
		Play.Run(7);
		Assert.Equal(new object[] { 2, 1 }, new[] { State(1), State(2) });
		Assert.NotNull(NativeBridge.openAlert);
		Play.Answer("0");
		Assert.False(D.CanShowRateMyApp());
	}

	[Fact]
	public void EditorButton()
	{
		Play.ToMainMenu();
		// This leaves the player one coin short of `editorPrice`.
		D.UpdateCoins(sbGameData.editorPrice - 1 - D.userCoins);
		Play.Tap("Camera/MenuMain(Clone)/Play");
		string e = W + "Worlds/World3";
		Assert.Equal("500", Text(e + "/Price/Label"));
		Play.Tap(e);
		Assert.False(On("Camera/PopupLevelEditor(Clone)"));
		// Buying with too few coins opens the store and leaves the editor locked.
		Play.Tap(e + "/Price/Buy");
		Assert.True(On("Camera/PopupStore(Clone)"));
		Assert.False(D.isEditorUnlocked);
		Play.Tap("Camera/PopupStore(Clone)/Buttons/Close");
		D.UpdateCoins(1);
		Play.Tap(e + "/Price/Buy");
		// After the one extra coin, the balance is exactly the price, so the purchase leaves 0
		// coins.
		Assert.Equal(0, D.userCoins);
		Assert.True(D.isEditorUnlocked);
		Assert.False(On(e + "/Price"));
		Play.Tap(e);
		Assert.True(On("Camera/PopupLevelEditor(Clone)"));
	}

	[Fact]
	public void LevelSelection()
	{
		Play.ToMainMenu();
		D.SetLevelTokens(0, 0, 2);
		D.ResetBossNotification();
		D.SetLevelTokens(1, 0, 1);
		Play.Tap("Camera/MenuMain(Clone)/Play");
		Assert.Equal(2, State(0));
		Play.Tap(W + "Worlds/World1");
		// The two bulbs show level 1's tokens: one of two is won.
		Assert.Equal("levelBulbOn", Btn(1).spriteTokens[0].spriteName);
		Assert.Equal("levelBulbOff", Btn(1).spriteTokens[1].spriteName);
		// The next level shows the cloud effect and no lock, while the level after it stays
		// locked.
		Assert.True(On(L + "2/LevelButton(Clone)/FX-Cloud(Clone)"));
		Assert.False(Btn(2).spriteLock.gameObject.activeSelf);
		Assert.True(Btn(3).spriteLock.gameObject.activeSelf);
		// Tapping a locked level opens no intro popup.
		Play.Tap(L + "3/LevelButton(Clone)");
		Assert.False(On(P + "Title"));
		Back();
		Assert.Equal("MenuWorldSelection(Clone)", Page());
		Play.Tap(W + "Worlds/World1");
		// On a second visit the cloud effect is gone, but the level stays unlocked.
		Assert.False(On(L + "2/LevelButton(Clone)/FX-Cloud(Clone)"));
		Assert.False(Btn(2).spriteLock.gameObject.activeSelf);
	}

	[Fact]
	public void GadgetTipOnlyAboveTheCheapestGadget()
	{
		Map(50);
		// With 50 coins the gadget tip stays hidden. One more coin shows it, and the third visit
		// hides it again.
		Assert.False(On(M + "TutorialGadget(Clone)"));
		Back();
		D.UpdateCoins(1);
		Play.Tap(W + "Worlds/World1");
		Assert.True(On(M + "TutorialGadget(Clone)"));
		Back();
		Play.Tap(W + "Worlds/World1");
		Assert.False(On(M + "TutorialGadget(Clone)"));
	}

	[Fact]
	public void MapDragLimitsAndKeptOffset()
	{
		Map(0);
		// `d` is half the difference between the 2100-wide map and the visible width scaled to a
		// 1024-high view. For example, a 1024x768 screen shows 1365.3 units, which gives `d` =
		// 367.3.
		float d = (2100f - Screen.width * 1024f / Screen.height) / 2f;
		// The first two drags go past both ends and are clamped to `-130 - d` and `-130 + d`. The
		// third drag then moves 100 left from the right limit.
		float[] moves = { -1000, 2000, -100 }, ends = { -130 - d, -130 + d, -230 + d };
		for (int i = 0; i < 3; i++)
		{
			UICamera.Drag(Play.Find(M + "DragArea"), moves[i]);
			Play.Run(3);
			Assert.Equal(ends[i], Play.Find(M + "World1(Clone)").transform.localPosition.x, 1);
		}
		Back();
		Play.Tap(W + "Worlds/World1");
		// The map keeps its offset after leaving the map and coming back.
		Assert.Equal(ends[2], Play.Find(M + "World1(Clone)").transform.localPosition.x, 1);
	}

	[Fact]
	public void LevelIntro()
	{
		Map(0);
		Play.Tap(L + "1/LevelButton(Clone)");
		Assert.Equal("Level 2-1", Text(P + "Title"));
		Assert.Equal("Burst every creature", Text(P + "Content/MainGoal"));
		Assert.Equal("Burst 10 creatures in one turn", Text(P + "Content/BonusGoal"));
		Assert.Equal("3", Text(P + "Content/DropCost"));
		// This leaves 2 drops in the bank, one less than the level's cost of 3, so Play opens the
		// refill popup instead of the level.
		D.UpdateDropBank(2 - D.dropsInBank, false);
		Play.Tap(P + "Buttons/Play");
		Assert.False(On(P + "Title"));
		// Home on the refill popup goes back to the intro, which is still open.
		Play.Tap("Camera/PopupRefillDropBank(Clone)/Buttons/Home");
		Assert.True(On(P + "Title"));
		D.UpdateDropBank(1, false);
		Play.Tap(P + "Buttons/Play");
		Assert.NotNull(sbLevelPuzzle.Instance);
		// With exactly 3 drops, Play starts the puzzle and spends the whole bank.
		Assert.Equal(0, D.dropsInBank);
	}
}
