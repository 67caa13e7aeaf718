/*
 * Fills the end-of-level popup from the running level and plays its win or lose feedback. Setup
 * must be called first: it mutes music, sets the title, writes the goal texts for each level kind,
 * and sets the two goal flags and the coin total that the later coroutines read. Puzzle and boss
 * levels light their bulbs on a timer in UpdateLightBulbs. Survival counts its score up on
 * scoreValue and lights the bulbs from OnTextUpdateFinished once that count-up ends. The restart
 * buttons switch between a first state and a confirming state, and OnClose backs out of the
 * confirming state.
 */
using UnityEngine;
using System.Collections;

public class sbPopupGameEnd : sbPopup {
	public UILabel mainGoal;
	public UILabel bonusGoal;
	public Animator lightBulb1;
	public Animator lightBulb2;
    public UILabel scoreTitle;
    public UILabel scoreValue;
	public UILabel coinsGained;
	public UILabel dropCostLabel;
	public enum Type { complete, fail };
	public GameObject buttonBack;
	public GameObject buttonContinue;
	public GameObject buttonRestart1;
	public GameObject buttonRestart2;
	/// <summary>
	/// Goal flags set in Setup and read by both bulb coroutines: the main flag lights bulb 1 and
	/// the bonus flag lights bulb 2.
	/// </summary>
	private bool _hasMainGoal;
	private bool _hasBonusGoal;
	/// <summary>
	/// Starts as the reward passed to Setup; survival adds its score-based coins before the
	/// count-up shows the total.
	/// </summary>
	private int _coinsGained;
	
	public void Setup( Type type, int reward ) {
		_coinsGained = reward;
		sbSoundManager.Instance.SetMusicVolume (0.0f);
		
		if( type == Type.complete ) {
			_title.text = Localization.instance.Get( "adventure_win" );
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Win"));        
		}
		else {
			if(sbLevel.Instance is sbLevelBoss) {
				_title.text = Localization.instance.Get( "boss_fail" );
			}
			else {
				_title.text = Localization.instance.Get( "adventure_fail" );
			}
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Lose"));
		}

        // Subscribed on every Setup call and removed in OnDisable; the survival branch below is
        // the only place here that starts scoreValue's count-up.
        scoreValue.GetComponent<sbLabelUpdater>().onTextUpdateFinished += OnTextUpdateFinished;
        
		dropCostLabel.text = sbLevel.Instance.maxAmmo.ToString ();
        
		if(sbLevel.Instance is sbLevelPuzzle) {	        
            mainGoal.gameObject.SetActive (true);
			mainGoal.text = Localization.instance.Get( "adventure_goal_puzzle" );
			// The key suffix is the goal's underlying value plus one, written as two digits; for
			// example, a value of 2 gives adventure_secondGoal03.
			string bonusText = "adventure_secondGoal" + ((int)(sbLevelPuzzle.Instance.bonusGoal + 1)).ToString("D2");
			// Ammo and bubble goals use a singular key when the value is 1 and a formatted plural
			// key otherwise; combo formats the value into a single key; other goals use the key as
			// it is.
			if(sbLevelPuzzle.Instance.bonusGoal == sbLevelPuzzle.Goal.ammo || sbLevelPuzzle.Instance.bonusGoal == sbLevelPuzzle.Goal.bubbles) {
				if(sbLevelPuzzle.Instance.bonusValue == 1) {
					bonusGoal.text = Localization.instance.Get( bonusText + "_1" );
				}
				else {
					bonusGoal.text = string.Format( Localization.instance.Get( bonusText + "_2" ), sbLevelPuzzle.Instance.bonusValue );
				}
			}
			else if(sbLevelPuzzle.Instance.bonusGoal == sbLevelPuzzle.Goal.combo) {
				bonusGoal.text = string.Format( Localization.instance.Get( bonusText ), sbLevelPuzzle.Instance.bonusValue );
			}
			else {
				bonusGoal.text = Localization.instance.Get( bonusText );
			}
			if(type == Type.complete || type == Type.fail) {
				_hasMainGoal		= type == sbPopupGameEnd.Type.complete;
				// In puzzles the bonus bulb also needs the main goal, so a failed level lights
				// neither bulb.
				_hasBonusGoal 		= _hasMainGoal && sbLevelPuzzle.Instance.HasAccomplishedBonusGoal();
			}
		}
		else if(sbLevel.Instance is sbLevelBoss) {
			mainGoal.gameObject.SetActive (true);
			mainGoal.text = Localization.instance.Get( "adventure_goal_boss" );
			bonusGoal.text = string.Format( Localization.instance.Get( "adventure_secondGoalBoss" ), sbLevelBoss.Instance.bossMonsterEatLimit );
			if(type == Type.complete || type == Type.fail) {
				_hasMainGoal		= type == sbPopupGameEnd.Type.complete;
				// Unlike puzzles, the boss bonus does not depend on winning: it holds whenever the
				// monsters eaten stay at or below the limit, so a limit of 3 with 3 eaten passes.
				_hasBonusGoal 		= sbLevelBoss.Instance.bossMonsterEatLimit >= sbLevelBoss.Instance.monstersEaten;
			}
		}
		else if(sbLevel.Instance is sbLevelSurvival) {
			scoreTitle.gameObject.SetActive (true);
            scoreValue.gameObject.SetActive(true);
            scoreValue.GetComponent<sbLabelUpdater>().Set(scoreValue, 0, sbLevelSurvival.Instance.score, 2, "N0");
			
            _hasMainGoal = type == sbPopupGameEnd.Type.complete;
			_hasBonusGoal = sbLevelSurvival.Instance.score >= sbLevelSurvival.Instance.bonusScore;
			
			// Integer division drops the remainder: with a score of 2,550 and a scorePerCoin of
			// 100, this adds 25 coins and passes the same 25 to UpdateCoins.
			_coinsGained += sbLevelSurvival.Instance.score / sbGameData.scorePerCoin;
			sbGameData.Instance.UpdateCoins( sbLevelSurvival.Instance.score / sbGameData.scorePerCoin );
			bonusGoal.text = sbLevelSurvival.Instance.bonusScore.ToString("N0");
		}
		if( type == Type.complete ) {
			// Coins are shown only on a win and only when the total is positive.
			if( _coinsGained > 0) {
				coinsGained.gameObject.SetActive (true);
				coinsGained.GetComponent<sbLabelUpdater>().Set(coinsGained, 0, _coinsGained, 2, "N0");
			}
			// The editor's play mode earns no tokens, so it lights no bulbs; survival lights them
			// when its score count-up ends (HandleSurvivalEndGamePopupEffects).
			if (sbLevel.Instance.levelType != sbLevel.LevelType.editorPreview && (sbLevel.Instance is sbLevelBoss || !(sbLevel.Instance is sbLevelSurvival))) {
				//animate light bulbs
				StartCoroutine("UpdateLightBulbs");
			}
		}
	}

    /// <summary>
    /// Runs when scoreValue's count-up finishes and starts the survival reveal sequence.
    /// </summary>
    private void OnTextUpdateFinished()
    {
        StartCoroutine("HandleSurvivalEndGamePopupEffects");
    }

    /// <summary>
    /// Survival counterpart of UpdateLightBulbs: it has no initial wait, adds score particles and
    /// fires the content animator's triggers, so contentObject must be assigned.
    /// </summary>
    IEnumerator HandleSurvivalEndGamePopupEffects() {
        AddScoreFXToText(scoreValue.gameObject);
		if (_hasMainGoal) {
			lightBulb1.enabled = true;
			lightBulb1.SetTrigger("TurnONBulb");
			contentObject.GetComponent<Animator>().SetTrigger("ScoreValueTrigger");
		}
		yield return new WaitForSeconds (1.0f);
		if (_hasBonusGoal) {
            AddScoreFXToText(bonusGoal.gameObject);
			lightBulb2.enabled = true;
			lightBulb2.SetTrigger("TurnONBulb");
            contentObject.GetComponent<Animator>().SetTrigger("BonusValueTrigger");
		}
		yield return new WaitForSeconds (0.5f);
		NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>("Game/FX-endGameMenuSpeedlines"));
	}

    /// <summary>
    /// Raises the render queue of the prefab's three nested particle systems to 3500, above Unity's
    /// transparent queue of 3000, so they draw over the label. The prefab must hold three children
    /// named Particle System, each nested in the previous one, or FindChild returns null and this
    /// throws.
    /// </summary>
    private void AddScoreFXToText(GameObject textGameObject)
    {
        GameObject scoreFX = NGUITools.AddChild(textGameObject, Resources.Load<GameObject>("Game/FX-Score"));
        ParticleSystem ps1 = scoreFX.transform.FindChild("Particle System").gameObject.GetComponent<ParticleSystem>();
        ps1.renderer.material.renderQueue = 3500;
        ParticleSystem ps2 = ps1.transform.FindChild("Particle System").gameObject.GetComponent<ParticleSystem>();
        ps2.renderer.material.renderQueue = 3500;
        ParticleSystem ps3 = ps2.transform.FindChild("Particle System").gameObject.GetComponent<ParticleSystem>();
        ps3.renderer.material.renderQueue = 3500;
    }

	/// <summary>
	/// Lights bulb 1 after one second and bulb 2 a second later, each only if its flag is set, then
	/// adds the speedlines effect after another half second, about 2.5 seconds in all.
	/// </summary>
	IEnumerator UpdateLightBulbs() {
		yield return new WaitForSeconds (1.0f);
		if (_hasMainGoal) {
			lightBulb1.enabled = true;
			lightBulb1.SetTrigger("TurnONBulb");
		}
		yield return new WaitForSeconds (1.0f);
		if (_hasBonusGoal) {
			lightBulb2.enabled = true;
			lightBulb2.SetTrigger("TurnONBulb");
		}
		yield return new WaitForSeconds (0.5f);
		NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>("Game/FX-endGameMenuSpeedlines"));
	}

	/// <summary>
	/// Confirming state: Back and the second restart button replace Continue and the first restart
	/// button; OnBack undoes this.
	/// </summary>
	private void OnShowRestart() {
		buttonBack.SetActive (true);
		buttonContinue.SetActive (false);
		buttonRestart1.SetActive (false);
		buttonRestart2.SetActive (true);
	}
	
	private void OnBack() {
		buttonBack.SetActive (false);
		buttonContinue.SetActive (true);
		buttonRestart1.SetActive (true);
		buttonRestart2.SetActive (false);
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
	}
	
	/// <summary>
	/// The popup is destroyed and music is restored only when the HUD accepts the restart;
	/// otherwise the popup stays open.
	/// </summary>
	private void OnRestart() {
		if(sbHUDController.Instance.OnRestart("ctn:globlins:game win")) {
			Destroy (gameObject);		
			sbSoundManager.Instance.SetMusicVolume (1.0f);
		}
	}

	private void OnDisable() {
        scoreValue.GetComponent<sbLabelUpdater>().onTextUpdateFinished -= OnTextUpdateFinished;
	}

	/// <summary>
	/// While the confirming state is showing, closing steps back out of it; otherwise closing only
	/// plays the negative sound.
	/// </summary>
	public override void OnClose() {
		if(buttonBack.activeSelf) {
			OnBack();
		}
		else {
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
		}
	}

    /// <summary>
    /// Its animator receives the score and bonus triggers during the survival sequence.
    /// </summary>
    public GameObject contentObject;
}
