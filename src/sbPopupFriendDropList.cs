using System;
using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// Lists the helpers the Facebook manager keeps visible. Asking picks one that is free; it adds
/// drops to the bank and then waits 24 hours.
/// </summary>
public class sbPopupFriendDropList : sbPopup
{
	public GameObject itemTemplate;     // Inactive row with a label, copied once per helper
	public GameObject askButton;
	public int dropsPerHelp;

	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < sbFacebookManager.Instance.visibleFriendListThatAreLoggedIn.Count; i++)
		{
			GameObject item = NGUITools.AddChild(_content, itemTemplate);
			item.name = "Helper" + i;
			item.transform.localPosition = new Vector3(0f, -100f * i);
			item.SetActive(true);
		}
		Refresh();
	}

	void Refresh()
	{
		sbFacebookManager manager = sbFacebookManager.Instance;
		for (int i = 0; i < manager.visibleFriendListThatAreLoggedIn.Count; i++)
		{
			sbFacebookFriend friend = manager.visibleFriendListThatAreLoggedIn[i];
			// Same rule as the manager: a helper is free once 24 hours have passed since timeOfHelp.
			TimeSpan wait = friend.timeOfHelp.AddHours(24) - DateTime.Now;
			UILabel label = _content.transform.FindChild("Helper" + i).GetComponent<UILabel>();
			if (wait.Ticks < 0L)
			{
				label.text = string.Format(Localization.instance.Get("friends_drop_ready"), friend.name);
			}
			else
			{
				label.text = string.Format(Localization.instance.Get("friends_drop_waiting"), friend.name, (int)Math.Ceiling(wait.TotalHours));
			}
		}
		askButton.SetActive(manager.hasAvailableDropFriends());
	}

	void OnAsk()
	{
		sbFacebookManager manager = sbFacebookManager.Instance;
		manager.generateNewSelectedFriend();
		if (manager.currentlySelectedHelper.id != "???")
		{
			sbGameData.Instance.UpdateDropBank(dropsPerHelp, false);
			manager.currentlySelectedHelperIsUsed();
			sbFriendDropButton.Instance.refreshDropButtonData();
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
			Refresh();
		}
	}
}
