using UnityEngine;
using System;
using System.Xml;

/// <summary>
/// Puzzle level: burst every creature with the ammo given. The bonus goal is read from the level's
/// bonusGoal and bonusValue attributes.
/// </summary>
public class sbLevelPuzzle : sbLevel
{
	/// <summary>
	/// ammo: finish with at least bonusValue drops left; bubbles: finish in at most bonusValue taps;
	/// combo: burst at least bonusValue creatures in one turn. The order gives the text keys
	/// adventure_secondGoal01..03.
	/// </summary>
	public enum Goal
	{
		ammo,
		bubbles,
		combo
	}

	public Goal bonusGoal;
	public int bonusValue;

	public static new sbLevelPuzzle Instance
	{
		get { return sbLevel.Instance as sbLevelPuzzle; }
	}

	public override void LoadFromXml(XmlNode levelNode)
	{
		bonusGoal = (Goal)Enum.Parse(typeof(Goal), GetAttribute(levelNode, "bonusGoal"));
		bonusValue = int.Parse(GetAttribute(levelNode, "bonusValue"));
		base.LoadFromXml(levelNode);
	}

	public override void OnBurst(int drops, sbBubble bubble)
	{
		base.OnBurst(drops, bubble);
		_bestTurnBurstAmount = Mathf.Max(_bestTurnBurstAmount, currentTurnBurstAmount);
	}

	public bool HasAccomplishedBonusGoal()
	{
		switch (bonusGoal)
		{
			case Goal.ammo:
				return ammo >= bonusValue;
			case Goal.bubbles:
				return turnsPlayed <= bonusValue;
			default:
				return _bestTurnBurstAmount >= bonusValue;
		}
	}

	protected override bool HasBonus()
	{
		return HasAccomplishedBonusGoal();
	}
}
