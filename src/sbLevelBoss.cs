using UnityEngine;
using System.Xml;

/// <summary>
/// Boss level: survival stages around a boss with bossHitPoints; each drop that reaches the boss
/// takes one. At the end of every turn the boss eats one live creature; the bonus goal is to let
/// it eat no more than bossMonstersEatLimit.
/// </summary>
public class sbLevelBoss : sbLevelSurvival
{
	public sbBoss boss;
	public int bossHitPoints;
	public int maxBossHitPoints;
	public int bossMonsterEatLimit;
	public int monstersEaten;

	public static new sbLevelBoss Instance
	{
		get { return sbLevel.Instance as sbLevelBoss; }
	}

	/// <summary>
	/// The hit points are read before the grid, since the boss cell builds its bar from them.
	/// </summary>
	public override void LoadFromXml(XmlNode levelNode)
	{
		maxBossHitPoints = int.Parse(GetAttribute(levelNode, "bossHitPoints"));
		bossHitPoints = maxBossHitPoints;
		bossMonsterEatLimit = int.Parse(GetAttribute(levelNode, "bossMonstersEatLimit"));
		base.LoadFromXml(levelNode);
	}

	/// <summary>
	/// A new stage builds a new boss cell; its bar shows the hit points left.
	/// </summary>
	public override void LoadVariation(int number)
	{
		base.LoadVariation(number);
		boss.UpdateBossHPBar();
	}

	public void HandleBossDeath()
	{
		NGUITools.AddChild(boss.gameObject, Resources.Load<GameObject>("Game/FX-endGameSpeedlines")).transform.localPosition = boss.bossSpeedLineFXOffset;
		ZoomInOnCell(boss.transform.localPosition + boss.bossZoomOffset);
	}

	protected override bool IsWon()
	{
		return bossHitPoints < 1;
	}

	protected override void CheckEndOfTurn()
	{
		if (bossHitPoints > 0)
		{
			EatCreature();
		}
		base.CheckEndOfTurn();
	}

	/// <summary>
	/// The first live creature in grid order flies into the boss (sbBubble animates it); an empty
	/// cell takes its place in the grid.
	/// </summary>
	private void EatCreature()
	{
		foreach (sbCell cell in cells)
		{
			sbBubble bubble = cell as sbBubble;
			if (bubble != null && bubble.bubbleSize > 0)
			{
				bubble.bubbleState = sbBubble.BubbleState.killedByBoss;
				bubble.killedByBossTimeStamp = Time.time;
				bubble.bubbleSize = 0;
				PlaceCell(sbCell.Create(_grid, sbCell.Type.empty), bubble.id);
				sbTileManager.applyEffectToTile(cells[bubble.id].background);
				bubble.name = "Eaten";
				numOfTargets--;
				monstersEaten++;
				return;
			}
		}
	}

	protected override bool HasBonus()
	{
		return monstersEaten <= bossMonsterEatLimit;
	}
}
