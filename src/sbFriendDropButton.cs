/*
 * Shows how many Facebook friends are available for drops, refreshing the count at start and after
 * every completed graph request reported by sbFacebookManager. Start hides the button's parts
 * unless there are at least two worlds and world index 1 has at least five completed levels.
 */
using UnityEngine;

public class sbFriendDropButton : SingletonMonoBehaviour<sbFriendDropButton>
{
	public UISprite facebookButton;
	public UISprite dropIcon;
	public UILabel dropCount;
	public UISprite notificationField;
	public UISprite supportStructure;

	void Start()
	{
		//If user hasnt unlocked second world turn this button off
		if (sbGameData.Instance.worldInfo.Length < 2 || sbGameData.Instance.worldInfo[1].levelsCompleted < 5)
		{
			facebookButton.gameObject.SetActive(false);
			dropIcon.gameObject.SetActive(false);
			dropCount.gameObject.SetActive(false);
			notificationField.gameObject.SetActive(false);
			supportStructure.gameObject.SetActive(false);
		}

		// The count is refreshed even when the parts were just hidden.
		refreshDropButtonData();
	}

	#region Delegate Subscription
	void OnEnable()
	{
		sbFacebookManager.graphRequestCompletedEvent += refreshDropButtonData;
	}

	void OnDisable()
	{
		sbFacebookManager.graphRequestCompletedEvent -= refreshDropButtonData;
	}
	#endregion

	#region Delegate Triggered Logic
	public void refreshDropButtonData()
	{
		dropCount.text = sbFacebookManager.Instance.countAvailableDropFriends().ToString();
	}
	#endregion
}
