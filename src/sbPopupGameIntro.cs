/*
 * Presents a level before play by reading the level's XML node directly. Start fills the title,
 * the goal texts and the drop cost from the node's attributes. OnOpen lights one bulb for each
 * token already earned on that level. OnPlay either loads the level or hands off to the refill
 * popup when the bank holds fewer drops than the cost.
 */
using UnityEngine;

public class sbPopupGameIntro : sbPopup {
	public UILabel mainGoalLabel;
	public UILabel bonusGoalLabel;
	public UILabel dropCostLabel;
	public Animator lightBulb1;
	public Animator lightBulb2;
	private int _dropCost;
	
	protected override void Start() {
		base.Start ();

		// The level node is the world's child at currentLevelId, so child order in the XML sets
		// the level ids. The type, ammo and bonusValue attributes are required: GetNamedItem
		// returns null for a missing attribute, and reading Value then throws. A missing maxAmmo
		// falls back to ammo.
		System.Xml.XmlNode level = sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].xmlNode.ChildNodes.Item (sbGameData.Instance.currentLevelId);
		string type = level.Attributes.GetNamedItem ("type").Value;
		int maxAmmo = 0;
		int ammo = int.Parse (level.Attributes.GetNamedItem ("ammo").Value);
		if(level.Attributes.GetNamedItem ("maxAmmo") != null) {
			maxAmmo = int.Parse (level.Attributes.GetNamedItem ("maxAmmo").Value);
		}
		else {
			maxAmmo = ammo;
		}
		int bonusValue = int.Parse (level.Attributes.GetNamedItem ("bonusValue").Value);
		
		// World ids start at 0, so world 0 is shown as 1.
		_title.text = string.Format (Localization.instance.Get ("adventure_level"), sbGameData.Instance.currentWorldId + 1, sbGameData.Instance.currentLevelName);
		
		if(type == "puzzle") {
			mainGoalLabel.gameObject.SetActive (true);
			mainGoalLabel.text = Localization.instance.Get( "adventure_goal_puzzle" );
			sbLevelPuzzle.Goal bonusGoal = (sbLevelPuzzle.Goal) System.Enum.Parse( typeof( sbLevelPuzzle.Goal ), level.Attributes.GetNamedItem ("bonusGoal").Value );
			string bonusText = "adventure_secondGoal" + ((int)(bonusGoal + 1)).ToString("D2");
			if(bonusGoal == sbLevelPuzzle.Goal.ammo || bonusGoal == sbLevelPuzzle.Goal.bubbles) {
				if(bonusValue == 1) {
					bonusGoalLabel.text = Localization.instance.Get( bonusText + "_1" );
				}
				else {
					bonusGoalLabel.text = string.Format( Localization.instance.Get( bonusText + "_2" ), bonusValue );
				}
			}
			else if(bonusGoal == sbLevelPuzzle.Goal.combo) {
				bonusGoalLabel.text = string.Format( Localization.instance.Get( bonusText ), bonusValue );
			}
			else {
				bonusGoalLabel.text = Localization.instance.Get( bonusText );
			}
		}
		else if(type == "survival") {
			mainGoalLabel.gameObject.SetActive (true);
			// Survival's main goal is formatted with the number of the level node's child nodes;
			// for example, 4 children give a goal of 4.
			mainGoalLabel.text = string.Format (Localization.instance.Get("adventure_goal_survival"), level.ChildNodes.Count);
			bonusGoalLabel.text = bonusValue.ToString ("N0");
		}
		else if(type == "boss") {
			mainGoalLabel.gameObject.SetActive (true);
			mainGoalLabel.text = Localization.instance.Get( "adventure_goal_boss" );
			bonusGoalLabel.text = string.Format (Localization.instance.Get ("adventure_secondGoalBoss"), level.Attributes.GetNamedItem ("bossMonstersEatLimit").Value );
		}
		
		// The drop cost is maxAmmo, and OnPlay checks it against the drop bank.
		_dropCost = maxAmmo;
		
		dropCostLabel.text = _dropCost.ToString();

	}
	
	public override void OnOpen() {
		Debug.Log ("Calling function");
		// The token count decides the bulbs: 0 lights none, 1 lights the first, and 2 or more
		// light both.
		int levelTokens = sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].levelTokens[sbGameData.Instance.currentLevelId];
		if(levelTokens > 0) {
			lightBulb1.enabled = true;
			lightBulb1.SetTrigger("TurnONBulb");
		}

		if(levelTokens > 1) {
			lightBulb2.enabled = true;
			lightBulb2.SetTrigger("TurnONBulb");
		}
	}
	
	private void OnPlay() {
		// With too few drops the popup is only deactivated, not destroyed, before the refill popup
		// opens. A successful play destroys it first and then loads the level.
		if (sbGameData.Instance.dropsInBank < _dropCost) {
			gameObject.SetActive(false);
			sbMainController.Instance.OpenRefillPopup();
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
		}
		else {
			Destroy (gameObject);
			sbMainController.Instance.LoadLevel ();
			sbTracking.SendLevelStartEvent ();
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
			PlayHavenManager.Instance.ContentRequest("game_levelstart");
		}
	}
}
