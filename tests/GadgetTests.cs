/*
 * Checks the step-back gadget: buying it in the gadgets popup, using it to undo a turn in level
 * 1-2, and the cases where it does nothing or can't be bought. ToMenu unlocks 1-2, PlayLevel2 taps
 * through the world, level and intro, and Size reads a bubble's size from the running level's
 * cells.
 */
using UnityEngine;
using Xunit;

public class GadgetTests
{
	const sbGadget.Type step = sbGadget.Type.stepBack;

	static sbGameData Data { get { return sbGameData.Instance; } }

	static int Size(int id)
	{
		return ((sbBubble)sbLevel.Instance.cells[id]).bubbleSize;
	}

	/// <summary>Main menu with world 1's first level won, so 1-2 (creatures 4, target 4, 3) opens.</summary>
	static void ToMenu()
	{
		Play.ToMainMenu();
		Data.SetLevelTokens(0, 0, 1);
		Data.SetLevelTokens(1, 0, 1);
	}

	static void PlayLevel2()
	{
		Play.Tap("Play");
		Play.Tap("World1");
		Play.Tap("Camera/MenuLevelSelection(Clone)/World1(Clone)/Levels/Level2/LevelButton(Clone)");
		Play.Tap("Camera/PopupGameIntro(Clone)/Buttons/Play");
	}

	[Fact]
	public void BoughtStepBackUndoesABurstingTurn()
	{
		ToMenu();
		Play.Tap("Gadgets");
		Play.Tap("stepBack");
		Assert.Equal(1, Data.GetGadgetCount(step));
		// 50 coins are left after one purchase at 50 coins, so the game starts this test with 100.
		Assert.Equal(50, Data.userCoins);
		Assert.Equal("Step back: 50 coins (owned: 1)", Play.Find("stepBack").GetComponent<UILabel>().text);
		Play.Tap("Close");
		PlayLevel2();
		Play.Tap("Cell11");
		// Tapping cell 11 bursts cells 11 and 12 and grows target 13 from 3 to 4, leaving one
		// target and 2 ammo.
		Assert.Equal(new[] { 0, 0, 4 }, new[] { Size(11), Size(12), Size(13) });
		Assert.Equal(1, sbLevel.Instance.numOfTargets);
		Assert.Equal(2, sbLevel.Instance.ammo);
		Play.Tap("StepBack");
		// Step back puts back the sizes 4, 4, 3, three targets and 3 ammo, uses up the gadget and
		// leaves the level idle.
		Assert.Equal(new[] { 4, 4, 3 }, new[] { Size(11), Size(12), Size(13) });
		Assert.Equal(3, sbLevel.Instance.numOfTargets);
		Assert.Equal(3, sbLevel.Instance.ammo);
		Assert.Equal("3", Play.Find("Tank/Ammo").GetComponent<UILabel>().text);
		Assert.Equal(0, Data.GetGadgetCount(step));
		Assert.True(sbLevel.Instance.isIdle);
	}

	[Fact]
	public void NoStepBackBeforeATurnOrWithoutAGadgetNorBuyWithTooFewCoins()
	{
		ToMenu();
		// 100 less 51 leaves 49, one short of the 50-coin price, so the store popup opens instead
		// of a purchase.
		Data.UpdateCoins(-51);
		Play.Tap("Gadgets");
		Play.Tap("stepBack");
		Play.Find("PopupStore(Clone)");
		Assert.Equal(0, Data.GetGadgetCount(step));
		Assert.Equal(49, Data.userCoins);
		Play.Tap("PopupStore(Clone)/Buttons/Close");
		Play.Tap("PopupGadgets(Clone)/Buttons/Close");
		Data.UpdateGadgetCount(step, 1);
		PlayLevel2();
		// With no turn played yet, step back changes nothing and keeps the gadget.
		Play.Tap("StepBack");
		Assert.Equal(1, Data.GetGadgetCount(step));
		Assert.Equal(new[] { 4, 4, 3 }, new[] { Size(11), Size(12), Size(13) });
		Assert.Equal(3, sbLevel.Instance.ammo);
		Play.Tap("Cell13");
		Data.UpdateGadgetCount(step, -1);
		// After a turn but with no gadget left, step back does nothing: cell 13 stays at 4 and
		// ammo at 2.
		Play.Tap("StepBack");
		Assert.Equal(4, Size(13));
		Assert.Equal(2, sbLevel.Instance.ammo);
		Assert.Equal(0, Data.GetGadgetCount(step));
	}
}
