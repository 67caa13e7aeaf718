using UnityEngine;

/// <summary>
/// Invite popup: sending hands over to the Facebook manager, which asks first when there is no
/// session.
/// </summary>
public class sbPopupInviteFriends : sbPopup
{
	void OnSend()
	{
		sbFacebookManager.Instance.OnSendInvites();
		OnClose();
	}
}
