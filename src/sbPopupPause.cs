/*
 * Pause popup that describes the current level's goals and switches between a normal view and a
 * confirmation view for restart or quit. Start builds the level name and goal lines according to
 * the active level type. The Cancel and Quit buttons are single objects whose
 * ImageButton.functionName is rewritten, so OnShowRestart and OnShowQuit swap their handlers.
 * OnCancel, also run on disable, restores the normal view and handlers.
 */
using UnityEngine;

public class sbPopupPause : sbPopup
{
	public UILabel levelName;

	public UILabel mainGoal;

	public UILabel bonusGoal;

	public UILabel dropCostLabel;

	public GameObject labelWarning;

	public GameObject buttonCancel;

	public GameObject buttonRestart1;

	public GameObject buttonRestart2;

	public GameObject buttonQuit;

	protected override void Start()
	{
		base.Start();
		levelName.text = string.Format(Localization.instance.Get("adventure_level"), sbGameData.Instance.currentWorldId + 1, sbGameData.Instance.currentLevelName);
		mainGoal.text = "• ";
		bonusGoal.text = "• ";
		if (sbLevel.Instance is sbLevelPuzzle)
		{
			mainGoal.text += Localization.instance.Get("adventure_goal_puzzle");
			// The key suffix is the bonus goal's enum value plus one, written as two digits: value
			// 0 gives "adventure_secondGoal01".
			string key = "adventure_secondGoal" + ((int)(sbLevelPuzzle.Instance.bonusGoal + 1)).ToString("D2");
			if (sbLevelPuzzle.Instance.bonusGoal == sbLevelPuzzle.Goal.ammo || sbLevelPuzzle.Instance.bonusGoal == sbLevelPuzzle.Goal.bubbles)
			{
				// A value of 1 uses the singular text with no number; any other value fills {0} of
				// the plural text.
				if (sbLevelPuzzle.Instance.bonusValue == 1)
				{
					bonusGoal.text += Localization.instance.Get(key + "_1");
				}
				else
				{
					bonusGoal.text += string.Format(Localization.instance.Get(key + "_2"), sbLevelPuzzle.Instance.bonusValue);
				}
			}
			else if (sbLevelPuzzle.Instance.bonusGoal == sbLevelPuzzle.Goal.combo)
			{
				bonusGoal.text += string.Format(Localization.instance.Get(key), sbLevelPuzzle.Instance.bonusValue);
			}
			else
			{
				bonusGoal.text += Localization.instance.Get(key);
			}
		}
		else if (sbLevelSurvival.Instance is sbLevelBoss)
		{
			// This branch sits before the plain survival branch, so the boss texts win when a
			// level matches both type tests.
			mainGoal.text += Localization.instance.Get("adventure_goal_boss");
			bonusGoal.text += string.Format(Localization.instance.Get("adventure_secondGoalBoss"), sbLevelBoss.Instance.bossMonsterEatLimit);
		}
		else if (sbLevel.Instance is sbLevelSurvival)
		{
			mainGoal.text += string.Format(Localization.instance.Get("adventure_goal_survival"), sbLevelSurvival.Instance.stageCount);
			// The bonus score is written with group separators, e.g. 25000 as "25,000" under an
			// English culture.
			bonusGoal.text += string.Format(Localization.instance.Get("adventure_goal_bonus_survival"), sbLevelSurvival.Instance.bonusScore.ToString("N0"));
		}
		dropCostLabel.text = sbLevel.Instance.maxAmmo.ToString();
	}

	public override void OnClose()
	{
		OnResume();
	}

	private void OnResume()
	{
		// Gives selection back to the receiver held before the popup opened, then calls the HUD
		// pause button handler.
		sbMainController.Instance.selectedObject = _prevReceiver;
		sbHUDController.Instance.OnPauseButtonPressed();
	}

	private void OnCancel()
	{
		levelName.gameObject.SetActive(true);
		mainGoal.gameObject.SetActive(true);
		bonusGoal.gameObject.SetActive(true);
		labelWarning.SetActive(false);
		buttonCancel.SetActive(true);
		// Rewriting functionName is what re-targets the button; the same object calls different
		// methods in each view.
		buttonCancel.GetComponent<ImageButton>().functionName = "OnResume";
		buttonRestart1.gameObject.SetActive(true);
		buttonRestart2.gameObject.SetActive(false);
		buttonQuit.SetActive(true);
		buttonQuit.GetComponent<ImageButton>().functionName = "OnShowQuit";
	}

	private void OnDisable()
	{
		// Resets to the normal view whenever the popup is disabled, so reopening never shows a
		// leftover confirmation.
		OnCancel();
	}

	private void OnShowRestart()
	{
		levelName.gameObject.SetActive(false);
		mainGoal.gameObject.SetActive(false);
		bonusGoal.gameObject.SetActive(false);
		labelWarning.SetActive(true);
		buttonCancel.SetActive(true);
		buttonCancel.GetComponent<ImageButton>().functionName = "OnCancel";
		buttonRestart1.gameObject.SetActive(false);
		buttonRestart2.gameObject.SetActive(true);
		buttonQuit.SetActive(false);
	}

	private void OnRestart()
	{
		// The pause handler runs only when the HUD reports that the restart went ahead.
		if (sbHUDController.Instance.OnRestart("ctn:globlins:in game"))
		{
			sbHUDController.Instance.OnPauseButtonPressed();
		}
	}

	private void OnShowQuit()
	{
		levelName.gameObject.SetActive(false);
		mainGoal.gameObject.SetActive(false);
		bonusGoal.gameObject.SetActive(false);
		labelWarning.SetActive(true);
		buttonCancel.SetActive(true);
		buttonCancel.GetComponent<ImageButton>().functionName = "OnCancel";
		buttonRestart1.gameObject.SetActive(false);
		buttonRestart2.gameObject.SetActive(false);
		buttonQuit.SetActive(true);
		buttonQuit.GetComponent<ImageButton>().functionName = "OnQuit";
	}

	private void OnQuit()
	{
		sbTracking.SendLevelQuitEvent();
		sbHUDController.Instance.OnQuit();
	}
}
