/*
 * Shows a row of stage nodes along a 400-unit path for a multi-stage level. Setup places the nodes
 * left to right, tints and marks them by level type, freezes the earlier stages and plays the
 * appearance trigger on the current one. IncreaseLevel then makes the next node glow. Remove
 * restores the earlier selection and destroys the popup.
 */
using UnityEngine;

public class sbPopupSurvivalProgression : sbPopup
{
	private const float startPosX = -200f;

	private const float startPosY = -60f;

	private const float standardNodeAmount = 6f;

	public UILabel levelName;

	public UIAtlas atlas;

	public Color glowColor = new Color(0.63f, 0.87f, 0.243f);

	public Color bossGlowColor = new Color(0.868f, 0.13725f, 0.0706f);

	private int _currentLevelId;

	private GameObject[] _nodes;

	public void Setup(int currentStageId, int levelAmount, sbLevel level)
	{
		_currentLevelId = currentStageId;
		levelName.text = string.Format(Localization.instance.Get("adventure_level"), sbGameData.Instance.currentWorldId + 1, sbGameData.Instance.currentLevelName);
		_nodes = new GameObject[levelAmount];
		Vector3 localPosition = new Vector3(startPosX, startPosY);
		// Spreads the nodes across 400 units from startPosX; for example, 5 nodes sit 100 apart.
		float nodeSpacing = 400f / (levelAmount - 1);
		// The scale is 1 for up to 6 nodes and shrinks beyond that, e.g. 8 nodes gives 6 / 8 =
		// 0.75.
		float nodeScale = standardNodeAmount / Mathf.Max(levelAmount, standardNodeAmount);
		for (int i = 0; i < levelAmount; i++)
		{
			_nodes[i] = NGUITools.AddChild(_content, Resources.Load<GameObject>("Popups/PopupSurvivalIcon"));
			_nodes[i].transform.localScale = new Vector3(nodeScale, nodeScale);
			_nodes[i].transform.localPosition = localPosition;
			if (level.levelType == sbLevel.LevelType.adventure)
			{
				_nodes[i].transform.Find("Glow").gameObject.GetComponent<UISprite>().color = glowColor;
			}
			else if (level.levelType == sbLevel.LevelType.boss)
			{
				_nodes[i].transform.Find("Glow").gameObject.GetComponent<UISprite>().color = bossGlowColor;
			}
			localPosition.x += nodeSpacing;
			// Stages before the current one show their done mark and have the animator disabled,
			// so they stay static.
			if (i < _currentLevelId)
			{
				if (level.levelType == sbLevel.LevelType.adventure)
				{
					_nodes[i].transform.FindChild("Done").gameObject.SetActive(true);
				}
				else if (level.levelType == sbLevel.LevelType.boss)
				{
					_nodes[i].transform.FindChild("Done_Boss").gameObject.SetActive(true);
				}
				_nodes[i].GetComponent<Animator>().enabled = false;
			}
			else if (i == _currentLevelId)
			{
				if (level.levelType == sbLevel.LevelType.adventure)
				{
					_nodes[i].transform.FindChild("Done").gameObject.SetActive(true);
					_nodes[i].GetComponent<Animator>().SetTrigger("Appear");
				}
				else if (level.levelType == sbLevel.LevelType.boss)
				{
					_nodes[i].transform.FindChild("Done_Boss").gameObject.SetActive(true);
					_nodes[i].GetComponent<Animator>().SetTrigger("Appear_Boss");
				}
			}
		}
		UISprite path = NGUITools.AddSprite(_content, atlas, "levelPath");
		path.pivot = UIWidget.Pivot.Left;
		path.MakePixelPerfect();
		path.transform.localPosition = new Vector3(startPosX, startPosY);
		path.transform.localScale = new Vector3(1f, nodeScale);
		// The width is set after MakePixelPerfect, so the path spans the same 400 units as the
		// nodes.
		path.width = 400;
		path.depth = 4;
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Level_Number"));
	}

	public void IncreaseLevel()
	{
		// Targets the node after the current stage, so the caller must ensure that node exists or
		// the index goes out of range.
		_nodes[_currentLevelId + 1].GetComponent<Animator>().SetTrigger("Glow");
	}

	public void Remove()
	{
		sbMainController.Instance.selectedObject = _prevReceiver;
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	protected override void Start()
	{
		base.Start();
		Animator animator = GetComponent<Animator>();
		if (animator)
		{
			animator.SetBool("IsProgressionPopup", true);
		}
	}

	/// <summary>
	/// An empty override, so the base close handling does not run for this popup.
	/// </summary>
	public override void OnClose()
	{
	}
}
