/*
 * Fills one entry of the level editor list from sbEditorData. Load stores the index, fills the
 * labels and picks either the screenshot or the default icon, then calls RefreshState.
 * RefreshState shows widgets for one of three states: the create-level entry shows only its
 * description, an untested level shows the incomplete messages, and a tested level shows tank size
 * and best score. isIconDefaultImage carries the icon choice from Load to RefreshState.
 */
using UnityEngine;

public class sbPopupLevelEditorButton : MonoBehaviour
{
	public UILabel CreateDescription;

	public UILabel DescriptionComplete1;

	public UILabel DescriptionComplete2;

	public UILabel DescriptionIncomplete1;

	public UILabel DescriptionIncomplete2;

	public UISprite levelItemBackground;

	public UITexture screenShot;

	public UISprite defaultEditorIcon;

	private bool isIconDefaultImage;

	public Color lockedColor;

	public Color enabledColor_1;

	public Color enabledColor_2;

	public Color disabledColor;

	private int _index;

	public int getLevelIndex()
	{
		return _index;
	}

	public string GetLevelName()
	{
		// The prefix is a format string whose {0} receives the map id looked up for this entry's
		// index, not the index itself.
		return string.Format(Localization.instance.Get("editor_level_name_prefix"), sbEditorData.Instance.GetEditorMapIdByIndex(_index).ToString());
	}

	private void Start()
	{
		CreateDescription.text = Localization.instance.Get("editor_create_a_puzzle");
	}

	public void Load(int index)
	{
		_index = index;
		// A negative index skips every data lookup and leaves the labels and icons as they were.
		if (_index >= 0)
		{
			int mapId = sbEditorData.Instance.GetEditorMapIdByIndex(_index);
			DescriptionComplete1.text = string.Format(Localization.instance.Get("editor_tank_size"), sbEditorData.Instance.GetTankAmmoById(mapId));
			DescriptionComplete2.text = string.Format(Localization.instance.Get("editor_best_score"), sbEditorData.Instance.GetBestScoreById(mapId));
			DescriptionIncomplete1.text = Localization.instance.Get("editor_incomplete_message");
			DescriptionIncomplete2.text = Localization.instance.Get("editor_win_to_complete");
			if (sbEditorData.Instance.DoesLevelScreenShotExistById(mapId))
			{
				screenShot.gameObject.SetActive(true);
				screenShot.mainTexture = sbEditorData.Instance.GetLevelScreenShotById(mapId);
				defaultEditorIcon.gameObject.SetActive(false);
				isIconDefaultImage = false;
			}
			else
			{
				screenShot.gameObject.SetActive(false);
				defaultEditorIcon.gameObject.SetActive(true);
				isIconDefaultImage = true;
			}
		}
		// RefreshState runs for every index, negative ones included, so the visible widgets match
		// the current state.
		RefreshState();
	}

	public void RefreshState()
	{
		// This is checked first, so the create entry never reaches the tested-state lookups below.
		if (_index == sbPopupLevelEditor.FAKE_ID_FOR_CREATE_LEVEL_ITEM)
		{
			CreateDescription.gameObject.SetActive(true);
			DescriptionComplete1.gameObject.SetActive(false);
			DescriptionComplete2.gameObject.SetActive(false);
			DescriptionIncomplete1.gameObject.SetActive(false);
			DescriptionIncomplete2.gameObject.SetActive(false);
			levelItemBackground.gameObject.SetActive(false);
			screenShot.gameObject.SetActive(false);
			defaultEditorIcon.gameObject.SetActive(false);
		}
		else if (!sbEditorData.Instance.HasLevelBeenTestedByIndex(_index))
		{
			CreateDescription.gameObject.SetActive(false);
			DescriptionComplete1.gameObject.SetActive(false);
			DescriptionComplete2.gameObject.SetActive(false);
			DescriptionIncomplete1.gameObject.SetActive(true);
			DescriptionIncomplete2.gameObject.SetActive(true);
			levelItemBackground.gameObject.SetActive(true);
			// This reuses the icon choice made in Load; RefreshState does not recheck whether a
			// screenshot exists.
			screenShot.gameObject.SetActive(!isIconDefaultImage);
			defaultEditorIcon.gameObject.SetActive(isIconDefaultImage);
		}
		else if (sbEditorData.Instance.HasLevelBeenTestedByIndex(_index))
		{
			CreateDescription.gameObject.SetActive(false);
			DescriptionComplete1.gameObject.SetActive(true);
			DescriptionComplete2.gameObject.SetActive(true);
			DescriptionIncomplete1.gameObject.SetActive(false);
			DescriptionIncomplete2.gameObject.SetActive(false);
			levelItemBackground.gameObject.SetActive(true);
			screenShot.gameObject.SetActive(!isIconDefaultImage);
			defaultEditorIcon.gameObject.SetActive(isIconDefaultImage);
		}
	}
}
