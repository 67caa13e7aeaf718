using UnityEngine;

/// <summary>
/// The in-level HUD: pause, restart, quit, the step-back gadget, and the survival score. In-game
/// popups are its children, so their buttons reach it by SendMessageUpwards.
/// </summary>
public class sbHUDController : SingletonMonoBehaviour<sbHUDController>
{
	public GameObject survivalPart;
	public UILabel scoreLabel;

	private GameObject _pausePopup;

	public bool isPaused
	{
		get;
		private set;
	}

	private void Start()
	{
		survivalPart.SetActive(sbLevel.Instance is sbLevelSurvival);
		sbMainController.Instance.selectedObject = gameObject;
	}

	private void Update()
	{
		if (survivalPart.activeSelf)
		{
			scoreLabel.text = sbLevelSurvival.Instance.score.ToString("N0");
		}
	}

	public GameObject AddPopup(string path)
	{
		GameObject popup = NGUITools.AddChild(gameObject, Resources.Load<GameObject>(path));
		popup.transform.localPosition = new Vector3(0f, 0f, -200f);
		return popup;
	}

	/// <summary>
	/// Toggles the pause: the pause popup opens and time stops, or the popup goes and time runs.
	/// </summary>
	public void OnPauseButtonPressed()
	{
		isPaused = !isPaused;
		Time.timeScale = isPaused ? 0f : 1f;
		if (isPaused)
		{
			_pausePopup = AddPopup("Popups/PopupPause");
		}
		else
		{
			Destroy(_pausePopup);
		}
	}

	private void OnBackPressed()
	{
		OnPauseButtonPressed();
	}

	/// <summary>
	/// Plays the level again. An adventure level costs its maxAmmo drops again: when the bank holds
	/// fewer the refill popup opens and the restart is refused.
	/// </summary>
	public bool OnRestart(string context)
	{
		if (sbLevel.Instance.levelType == sbLevel.LevelType.editorPreview)
		{
			sbMainController.Instance.LoadEditorPlayMode();
			return true;
		}
		if (sbGameData.Instance.dropsInBank < sbLevel.Instance.maxAmmo)
		{
			sbMainController.Instance.OpenRefillPopup();
			return false;
		}
		sbMainController.Instance.LoadLevel();
		return true;
	}

	/// <summary>
	/// Back to the level map (the world selection for world 0), or to the level editor popup from
	/// the editor's play mode.
	/// </summary>
	public void OnQuit()
	{
		Time.timeScale = 1f;
		if (sbLevel.Instance.levelType == sbLevel.LevelType.editorPreview)
		{
			sbMainController.Instance.LoadMenu("MenuWorldSelection", true);
			sbMainController.Instance.ShowLevelEditorPopup();
		}
		else
		{
			sbMainController.Instance.LoadMenu(sbGameData.Instance.currentWorldId == 0 ? "MenuWorldSelection" : "MenuLevelSelection", true);
		}
	}

	private void OnStepBack()
	{
		sbLevel.Instance.StepBack();
	}
}
