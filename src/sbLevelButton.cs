using UnityEngine;
using System.Xml;

public class sbLevelButton : MonoBehaviour
{
    public const float unlockFXTimer = 0.55f;
	
	public UIScrollView draggablePanel;							// The scrollview component which contains all the panel (needed for native scrolling on a mobile device)
	public UISprite spriteBase;                                 // The level button texture
	public UISprite[] spriteTokens;								// The tokens the player can obtain via completing a level (2 right now)
	public UISprite spriteLock;									// The lock, if the player hasn't completed enough levels yet to unlock this one
	public UILabel levelName;									// The name of the level (usually its number, from 1 to 20)

	public int levelId
	{
		get;
		private set;
	}
	
	private bool _isLocked;
    private XmlNode levelNode = null;
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start()
	{
        // The parent object must be named "Level" plus a 1-based number: "Level3" gives levelId 2.
        levelId = int.Parse(transform.parent.name.Substring("Level".Length)) - 1;
		int completeTokens = sbGameData.Instance.GetLevelTokens(sbGameData.Instance.currentWorldId, levelId);
		spriteTokens[0].spriteName = completeTokens >= 1 ? "levelBulbOn" : "levelBulbOff";
		spriteTokens[1].spriteName = completeTokens >= 2 ? "levelBulbOn" : "levelBulbOff";
		// The level node is found by levelId, so the XML child order must match the numbering of
		// the anchors.
		levelNode = sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].xmlNode.ChildNodes.Item(levelId);
		XmlNode unlockAttribute = levelNode.Attributes.GetNamedItem("unlockedByLevel");
		string value = unlockAttribute == null ? string.Empty : unlockAttribute.Value;
		bool isUnlocking = false;

		// A level with no "unlockedByLevel" attribute is always unlocked.
		_isLocked = value != string.Empty;
		if (_isLocked)
		{
			for (int i = 0; i < sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].xmlNode.ChildNodes.Count; i++)
			{
				// The unlocking level is matched by its "id" attribute, and the same index is used
				// into levelTokens.
				if (sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].xmlNode.ChildNodes.Item(i).Attributes.GetNamedItem("id").Value == value)
				{
					if (sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].levelTokens[i] > 0)
					{
						_isLocked = false;
						// A level that has just been unlocked by the last completed level shows as
						// locked first, then opens with the cloud effect.
						if (value == sbGameData.Instance.lastLevelCompleted.ToString())
						{
							isUnlocking = true;
						}
					}
					break;
				}
			}
		}
		
		spriteLock.gameObject.SetActive(_isLocked);
		spriteTokens[0].gameObject.SetActive(!_isLocked);
		spriteTokens[1].gameObject.SetActive(!_isLocked);
		string levelType = levelNode.Attributes.GetNamedItem("type").Value;
		
		if (_isLocked)
		{
			spriteBase.spriteName = "levelBase6";
		}
		else if (isUnlocking)
		{
			spriteBase.spriteName = "levelBase6";
			spriteTokens[0].gameObject.SetActive(false);
			spriteTokens[1].gameObject.SetActive(false);
			spriteLock.gameObject.SetActive(true);
			// The delay lets the map appear before the effect; HandleLevelButtonFX then applies
			// the normal type style.
			Invoke("HandleLevelButtonFX", unlockFXTimer);
		}
		else if (levelType == "survival")
		{
			spriteBase.spriteName = "levelBase1";
		}
		else if (levelType == "puzzle")
		{
			spriteBase.spriteName = "levelBase3";
			levelName.color = Color.black;
			levelName.effectColor = Color.white;
		}
		else if (levelType == "boss")
		{
			spriteBase.spriteName = "levelBase5";
		}

        if (levelNode.Attributes.GetNamedItem("id") != null)
            levelName.text = levelNode.Attributes.GetNamedItem("id").Value;

        if (isUnlocking)
            levelName.gameObject.SetActive(false);
        else
            levelName.gameObject.SetActive(!_isLocked);
	}

	void HandleLevelButtonFX()
	{
		NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Game/FX-Cloud"));
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("PWR_Poof"));
		string levelType = levelNode.Attributes.GetNamedItem("type").Value;
		if (levelType == "survival")
		{
			spriteBase.spriteName = "levelBase1";
		}
		else if (levelType == "puzzle")
		{
			spriteBase.spriteName = "levelBase3";
			levelName.color = Color.black;
			levelName.effectColor = Color.white;
		}
		else if (levelType == "boss")
		{
			spriteBase.spriteName = "levelBase5";
		}
		spriteTokens[0].gameObject.SetActive(true);
		spriteTokens[1].gameObject.SetActive(true);
		levelName.gameObject.SetActive(true);
		spriteLock.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// If the level is unlocked, we open the pre-game popup (equipment selection)
	/// </summary>
	void OnClick()
	{
		// A locked level or a tap during loading gives only the negative sound.
		if (!_isLocked && !sbMainController.Instance.isLoading)
		{
			sbGameData.Instance.currentLevelId = levelId;
			sbGameData.Instance.currentLevelName = levelName.text;
			NGUITools.AddChild(sbMainController.Instance.gameObject, Resources.Load<GameObject>("Popups/PopupGameIntro"));
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
		}
		else
		{
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
		}
	}
	
	/// <summary>
	/// Just calls 'Drag()' method of the draggable panel, just to keep on draggin' the episode panel
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		draggablePanel.Drag();
	}
	
	/// <summary>
	/// Same thing as the 'OnDrag()', just reacting to a different event
	/// </summary>
	void OnPress(bool isDown)
	{
		draggablePanel.Press(isDown);
	}
}
