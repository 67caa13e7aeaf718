using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Survival level: its &lt;stage&gt; children are played one after another, each from one of its
/// &lt;variation&gt; children picked at random. Bursts score points; the bonus goal is a score
/// (the level's bonusValue attribute).
/// </summary>
public class sbLevelSurvival : sbLevel
{
	/// <summary>
	/// Points per drop a burst sends, times the bursts so far this turn.
	/// </summary>
	public const int scorePerDrop = 25;

	public int score;
	public int bonusScore;
	public int stageCount;
	public int variationNumber;
	public int variationCount;
	public string variationId;

	protected int _stage;
	private XmlNodeList _stages;
	private XmlNodeList _variations;

	public static new sbLevelSurvival Instance
	{
		get { return sbLevel.Instance as sbLevelSurvival; }
	}

	public override void LoadFromXml(XmlNode levelNode)
	{
		bonusScore = int.Parse(GetAttribute(levelNode, "bonusValue"));
		_stages = levelNode.ChildNodes;
		stageCount = _stages.Count;
		base.LoadFromXml(levelNode);
	}

	protected override void LoadCells(XmlNode levelNode)
	{
		LoadStage(0);
	}

	protected void LoadStage(int stage)
	{
		_stage = stage;
		_variations = _stages.Item(stage).ChildNodes;
		variationCount = _variations.Count;
		LoadVariation(Random.Range(0, variationCount));
	}

	public virtual void LoadVariation(int number)
	{
		variationNumber = number;
		XmlNode variation = _variations.Item(number);
		variationId = GetAttribute(variation, "id");
		LoadGrid(variation);
	}

	public override void OnBurst(int drops, sbBubble bubble)
	{
		base.OnBurst(drops, bubble);
		score += drops * scorePerDrop * currentTurnBurstAmount;
	}

	protected override bool IsWon()
	{
		return numOfTargets == 0 && _stage == stageCount - 1;
	}

	protected override void CheckEndOfTurn()
	{
		if (numOfTargets == 0 && !IsWon())
		{
			StartCoroutine(NextStage());
		}
		else
		{
			base.CheckEndOfTurn();
		}
	}

	/// <summary>
	/// Shows the progression popup while moving to the next stage; past the last stage (a boss
	/// still alive) the last stage is played again.
	/// </summary>
	private IEnumerator NextStage()
	{
		if (_stage < stageCount - 1)
		{
			sbPopupSurvivalProgression popup = sbHUDController.Instance.AddPopup("Popups/PopupSurvivalProgression").GetComponent<sbPopupSurvivalProgression>();
			popup.Setup(_stage, stageCount, this);
			yield return new WaitForSeconds(1f);
			popup.IncreaseLevel();
			yield return new WaitForSeconds(1f);
			popup.Remove();
			_stage++;
		}
		LoadStage(_stage);
		if (ammo == 0)
		{
			sbHUDController.Instance.AddPopup("Popups/PopupGameOutOfDrops");
		}
		else
		{
			isIdle = true;
		}
	}

	protected override bool HasBonus()
	{
		return score >= bonusScore;
	}
}
