using System.Linq;
using UnityEngine;
using Xunit;

public class SurvivalBossTests
{
	const string S = "Camera/Game/LevelSurvival(Clone)/Grid/Cell";
	const string B = "Camera/Game/LevelBoss(Clone)/Grid/Cell";
	const string End = "Camera/Game/HUD(Clone)/PopupGameEnd(Clone)/";

	// World 1's level (3 survival, 4 boss) straight from the main menu.
	static void Load(int level)
	{
		Play.ToMainMenu();
		sbGameData.Instance.currentWorldId = 1;
		sbGameData.Instance.currentLevelId = level - 1;
		sbGameData.Instance.currentLevelName = level.ToString();
		sbMainController.Instance.LoadLevel();
		Play.Run(6);
	}

	static string Text(string path)
	{
		return Play.Find(path).GetComponent<UILabel>().text;
	}

	// The boss's colour, checked on its parts and on every shown HP chunk (one per hit point).
	static Color Band()
	{
		sbBoss boss = sbLevelBoss.Instance.boss;
		UISprite[] shown = boss.hpBar.GetComponentsInChildren<UISprite>().Where(s => s.enabled).ToArray();
		Assert.Equal(sbLevelBoss.Instance.bossHitPoints, shown.Length);
		Color c = boss.bossColoredParts.parts[0].color;
		Assert.All(shown, s => Assert.Equal(c, s.color));
		return c;
	}

	[Fact]
	public void SurvivalStagesScoreAndCoins()
	{
		Load(3);
		int coins = sbGameData.Instance.userCoins;
		UICamera.Tap(Play.Find(S + "12"));
		Play.Run(1.5f);
		// Stage 1 cleared (3 bursts: 100 + 200 + 300): the progression popup, not the end.
		Play.Find("Camera/Game/HUD(Clone)/PopupSurvivalProgression(Clone)");
		Assert.Equal("600", Text("Camera/Game/HUD(Clone)/Survival/Score"));
		Play.Run(2.5f);
		Assert.Null(GameObject.Find(End));
		Assert.Null(GameObject.Find("Camera/Game/HUD(Clone)/PopupSurvivalProgression(Clone)"));
		Play.Tap("Camera/Game/HUD(Clone)/Survival/Variation/Left");
		Assert.Equal("3: 3", Text("Camera/Game/HUD(Clone)/Survival/Variation"));
		Play.Tap("Camera/Game/HUD(Clone)/Survival/Variation/Right");
		Assert.Equal("3: 4", Text("Camera/Game/HUD(Clone)/Survival/Variation"));
		// The last stage cleared wins: 10 coins plus 1,200 / 1,000 from the score, and the bonus.
		Play.Tap(S + "21");
		Play.Run(3);
		Assert.Equal("Level complete!", Text(End + "Title"));
		Assert.Equal("1,200", Text(End + "Content/ScoreValue"));
		Assert.Equal("11", Text(End + "Content/Coins"));
		Assert.Equal(coins + 11, sbGameData.Instance.userCoins);
		Assert.Equal(2, sbGameData.Instance.GetLevelTokens(1, 2));
		// The bulbs light once, when the score count-up ends: one speedlines effect.
		Play.Run(2);
		Assert.Single(Play.Find(End).GetComponentsInChildren<Transform>(), t => t.name == "FX-endGameMenuSpeedlines(Clone)");
	}

	[Fact]
	public void BossBandsDeathAndBonus()
	{
		Load(4);
		sbLevelBoss level = sbLevelBoss.Instance;
		Assert.Equal(Color.yellow, Band());
		// Three drops reach the boss: 3 of 6 hit points left; the progression popup marks stage 1 a boss stage.
		UICamera.Tap(Play.Find(B + "12"));
		Play.Run(2.5f);
		Play.Find("Camera/Game/HUD(Clone)/PopupSurvivalProgression(Clone)/Content/PopupSurvivalIcon(Clone)/Done_Boss");
		Assert.Equal(3, level.bossHitPoints);
		Assert.Equal(new Color(1, 165 / 255f, 0), Band());
		Play.Run(2.5f);
		// Stage 2: two hits, 1 left; the boss eats cell 9; the last stage comes again.
		Play.Tap(B + "7");
		Assert.Equal(1, level.bossHitPoints);
		Assert.Equal(1, level.monstersEaten);
		Assert.Equal(Color.red, Band());
		// The first drop kills the boss; the second one only splashes.
		Play.Tap(B + "7");
		Assert.Equal(0, level.bossHitPoints);
		Play.Run(3);
		Assert.Equal("Level complete!", Text(End + "Title"));
		Assert.Equal(2, sbGameData.Instance.GetLevelTokens(1, 3));
	}

	[Fact]
	public void BossEatsPastTheLimit()
	{
		Load(4);
		// Cell 22 only grows: the boss eats cell 7.
		Play.Tap(B + "22");
		Play.Tap(B + "12");
		Play.Run(2);
		Play.Tap(B + "7");
		Play.Tap(B + "7");
		Play.Run(3);
		Assert.Equal(2, sbLevelBoss.Instance.monstersEaten);
		Assert.Equal("Level complete!", Text(End + "Title"));
		Assert.Equal(1, sbGameData.Instance.GetLevelTokens(1, 3));
	}

	[Fact]
	public void BossLeavesOnlyTheTarget()
	{
		Load(4);
		// Cells 7 and 12 burst, the boss eats 22: only the target is left.
		Play.Tap(B + "7");
		Play.Run(2);
		Assert.Equal("The boss won", Text(End + "Title"));
		Assert.Equal(0, sbGameData.Instance.GetLevelTokens(1, 3));
	}
}
