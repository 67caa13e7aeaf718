/*
 * Plays puzzle levels and checks their rules: drops and growth, bursts, targets, the end and
 * out-of-drops popups, pause and restart, and the bonus goals. Each play starts with `First`,
 * which passes the age gate and lands in world 0's first level. `Grid` can then replace that
 * level's cells with a small 5-wide layout built from `B`'s XML. `T` taps a cell of the current
 * `sbLevel` and waits 3 seconds. `S` reads a bubble's size back. Asserts read HUD labels, the
 * bonus bulbs' animators, `sbGameData` drops, coins and tokens, and the level's ammo and target
 * count.
 */
using System.Xml;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
	const string H = "Camera/Game/HUD(Clone)/", End = H + "PopupGameEnd(Clone)/", Out = H + "PopupGameOutOfDrops(Clone)/", Pause = H + "PopupPause(Clone)/Buttons/";
	static sbGameData D { get { return sbGameData.Instance; } }
	static sbLevel L { get { return sbLevel.Instance; } }

	// First launch: the age gate, then world 0's first level at once.
	static void First()
	{
		Play.Fresh();
		Play.Run(8);
		Play.Answer("25");
		Play.Run(12);
	}

	// Swaps the level's grid for one of 5 x h cells, through the level's own loader.
	static void Grid(int h, string attrs, string cells)
	{
		XmlDocument doc = new XmlDocument();
		// `attrs` carries the level settings, such as `ammo`, `bonusGoal` and `bonusValue`.
		// `cells` holds `cell` elements whose ids index `L.cells`.
		doc.LoadXml("<level type=\"puzzle\" width=\"5\" height=\"" + h + "\" " + attrs + ">" + cells + "</level>");
		L.LoadFromXml(doc.DocumentElement);
		Play.Run(1);
	}

	static string B(int id, int size, string type = "bubbleNormal")
	{
		return "<cell id=\"" + id + "\" type=\"bubble\" bubbleType=\"" + type + "\" bubbleSize=\"" + size + "\"/>";
	}

	/// <summary>
	/// The tap goes straight to the cell's object, not through `Play.Tap`, so there is no check
	/// that a popup covers the cell.
	/// </summary>
	static void T(int id) { UICamera.Tap(L.cells[id].gameObject); Play.Run(3); }

	/// <summary>
	/// The cast throws if the id is not a bubble cell.
	/// </summary>
	static int S(int id) { return ((sbBubble)L.cells[id]).bubbleSize; }

	[Fact]
	public void GameEnd()
	{
		First();
		// The first level starts with 17 drops in the bank.
		Assert.Equal(17, D.dropsInBank);
		Play.Tap("Cell12");
		Play.Run(3);
		Assert.Equal("Level complete!", Play.Find(End + "Title").GetComponent<UILabel>().text);
		Assert.Equal(2, D.GetLevelTokens(0, 0));
		// The win stores 2 tokens for world 0's first level, and the end popup shows 10 coins
		// earned.
		Assert.Equal(110, D.userCoins);
		Assert.Equal("Finish with at least 2 drops left", Play.Find(End + "Content/BonusGoal").GetComponent<UILabel>().text);
		Assert.Equal("10", Play.Find(End + "Content/Coins").GetComponent<UILabel>().text);
		Assert.True(Play.Find(End + "Content/Bulb2").GetComponent<Animator>().enabled);
		Play.Tap(End + "Buttons/Restart1");
		Play.Tap(End + "Buttons/Back");
		// `Continue` can only be tapped if `Restart1` followed by `Back` left the end popup open.
		// `Continue` then goes to world selection.
		Play.Tap(End + "Buttons/Continue");
		Assert.Equal("MenuWorldSelection(Clone)", sbMainController.Instance.currentPage);
		First();
		Grid(1, "ammo=\"3\" bonusGoal=\"ammo\" bonusValue=\"1\"", B(0, 4) + B(2, 1, "bubbleTarget"));
		T(0);
		Assert.Equal("Level failed", Play.Find(End + "Title").GetComponent<UILabel>().text);
		Assert.False(Play.Find(End + "Content/Bulb1").GetComponent<Animator>().enabled);
	}

	[Fact]
	public void PauseRestartAndQuit()
	{
		First();
		Play.Tap(H + "Pause");
		// Opening pause stops time, and Cancel restores it.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("• Finish with at least 2 drops left", Play.Find(H + "PopupPause(Clone)/Content/BonusGoal").GetComponent<UILabel>().text);
		Play.Tap(Pause + "Cancel");
		Assert.Equal(1f, Time.timeScale);
		Input.PressKey(KeyCode.Escape);
		Play.Run(1);
		sbLevel level = L;
		Play.Tap(Pause + "Restart1");
		Play.Tap(Pause + "Restart2");
		// A confirmed restart builds a new level object and takes 3 drops, from 17 to 14.
		Assert.NotSame(level, L);
		Assert.Equal(14, D.dropsInBank);
		Assert.Equal(1f, Time.timeScale);
		// With only 2 drops, too few for a restart, the confirmed restart keeps the same level and
		// opens the refill popup instead.
		D.UpdateDropBank(-12, false);
		level = L;
		Play.Tap(H + "Pause");
		Play.Tap(Pause + "Restart1");
		Play.Tap(Pause + "Restart2");
		Assert.Same(level, L);
		Assert.Equal(2, D.dropsInBank);
		Play.Tap("Camera/PopupRefillDropBank(Clone)/Buttons/Home");
		Play.Tap(Pause + "Cancel");
		Play.Tap(Pause + "Quit");
		Play.Tap(Pause + "Quit");
		Assert.Equal("MenuWorldSelection(Clone)", sbMainController.Instance.currentPage);
	}

	[Fact]
	public void OutOfDrops()
	{
		First();
		// One drop on a single small bubble uses up the ammo without a win, which opens the
		// out-of-drops popup.
		Grid(1, "ammo=\"1\" bonusGoal=\"ammo\" bonusValue=\"1\"", B(0, 1));
		T(0);
		// Continuing with coins leaves 50 coins and gives one drop. That matches the 50 on the
		// Continue price label checked later.
		Play.Tap(Out + "Buttons/Continue");
		Assert.Equal(50, D.userCoins);
		Assert.Equal(1, L.ammo);
		Assert.Null(GameObject.Find(Out + "Title"));
		T(0);
		// With no coins, Continue opens the store instead.
		D.UpdateCoins(-50);
		Play.Tap(Out + "Buttons/Continue");
		// The store pauses the level: the pause popup opens over it.
		Play.Tap(Pause + "Cancel");
		Play.Tap("Camera/PopupStore(Clone)/Buttons/Close");
		// The counter on the continue text has gone up to 2.
		Assert.Equal("Continue  2", Play.Find(Out + "Content/ContinueText").GetComponent<UILabel>().text);
		Assert.Equal("50", Play.Find(Out + "Buttons/Continue/Price").GetComponent<UILabel>().text);
		Play.Run(4);
		Play.Tap(Out + "Buttons/Replay");
		// Replay restarts the level, taking drops from the bank and refilling ammo to 3.
		Assert.Equal(13, D.dropsInBank);
		Assert.Equal(3, L.ammo);
		// World 2's first level, out of drops: its continue is the store's "moreDrops"; unpaid, it fails and offers Continue again.
		D.currentWorldId = 2;
		sbMainController.Instance.LoadLevel();
		Play.Run(3);
		T(11);
		T(25);
		// No product list yet: Replay at once, then Continue and its countdown when the list arrives.
		StoreManager.areProductsLoaded = false;
		UICamera.Tap(L.cells[25].gameObject);
		// The test steps one frame at a time, up to 300 frames, until the popup appears. It then
		// steps one more frame, so the state is read before the product list arrives.
		for (int i = 0; i < 300 && GameObject.Find(Out + "Title") == null; i++) Engine.Step();
		Engine.Step();
		Play.Find(Out + "Buttons/Replay");
		Assert.Null(GameObject.Find(Out + "Buttons/Continue"));
		Play.Run(1);
		// After a second the list is in: Replay is gone, and Continue shows a store price.
		Assert.Null(GameObject.Find(Out + "Buttons/Replay"));
		Assert.Equal("Continue  4", Play.Find(Out + "Content/ContinueText").GetComponent<UILabel>().text);
		Assert.Equal("$0.99", Play.Find(Out + "Buttons/Continue/Price").GetComponent<UILabel>().text);
		UICamera.Tap(Play.Find(Out + "Buttons/Continue"));
		Play.Run(0.2f);
		Assert.Equal(NativeBridge.openAlert.message, Localization.instance.Get("menu_storeFailed"));
		// The unpaid purchase shows the store-failed alert, gives no drop and keeps Continue
		// active.
		Assert.Equal(0, L.ammo);
		Assert.True(Play.Find(Out + "Buttons/Continue").activeSelf);
	}

	[Fact]
	public void DropsBurstsAndTargets()
	{
		First();
		Grid(3, "ammo=\"5\" bonusGoal=\"ammo\" bonusValue=\"1\"", B(5, 1) + "<cell id=\"6\" type=\"boundary\"/>" + B(7, 4, "bubbleMulti")
			+ B(8, 0) + B(9, 1) + B(12, 1) + B(13, 4, "bubbleTarget"));
		// Tapping the target spends no ammo and leaves it at size 4.
		T(13);
		Assert.Equal(5, L.ammo);
		Assert.Equal(4, S(13));
		T(5);
		Assert.Equal(2, S(5));
		T(7);
		// Tapping the size-4 multi bubble bursts it, and `sbDrop.count` reaches zero once every
		// drop has finished.
		Assert.Equal(0, sbDrop.count);
		Assert.Equal(new[] { 2, 0, 2, 3, 0 }, new[] { S(5), S(7), S(9), S(12), S(13) });
		Assert.Equal(3, L.numOfTargets);
		T(12);
		Assert.Equal(4, S(12));
		T(12);
		// The second tap on size 4 bursts it. The four taps on non-target cells have spent four of
		// the five drops.
		Assert.Equal(0, S(12));
		Assert.Equal(2, L.numOfTargets);
		Assert.Equal(1, L.ammo);
		Assert.True(L.isIdle);
	}

	// The multi creature's diagonal drop bursts the other: two in a turn, stepped back; then one a turn.
	[Fact]
	public void SteppedBackComboGivesNoBonus()
	{
		First();
		// One step-back gadget is given, so `H + "StepBack"` can undo the first tap.
		D.UpdateGadgetCount(sbGadget.Type.stepBack, 1);
		Grid(3, "ammo=\"5\" bonusGoal=\"combo\" bonusValue=\"2\"", B(0, 4, "bubbleMulti") + B(6, 4) + B(13, 4));
		T(0);
		Play.Tap(H + "StepBack");
		T(6);
		T(0);
		T(13);
		Play.Run(3);
		Assert.True(Play.Find(End + "Content/Bulb1").GetComponent<Animator>().enabled);
		Assert.False(Play.Find(End + "Content/Bulb2").GetComponent<Animator>().enabled);
	}

	// One play per goal kind, two taps each: 1 drop left, 2 turns, both creatures burst in the last turn.
	[Fact]
	public void BonusGoals()
	{
		foreach (string c in new[] { "ammo 1 True", "bubbles 1 False", "combo 2 True" })
		{
			// Each entry holds the goal, its value and whether the second bulb should light,
			// separated by spaces. For example, "bubbles 1 False".
			string[] w = c.Split(' ');
			First();
			// Three drops on bubbles of sizes 3 and 4: two taps on cell 0 leave one drop.
			Grid(1, "ammo=\"3\" bonusGoal=\"" + w[0] + "\" bonusValue=\"" + w[1] + "\"", B(0, 3) + B(1, 4));
			T(0);
			T(0);
			Play.Run(2);
			Assert.True(Play.Find(End + "Content/Bulb2").GetComponent<Animator>().enabled == bool.Parse(w[2]), c);
		}
	}
}
