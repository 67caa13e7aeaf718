/*
 * Shows the Google sign-in button only while the user is signed out of Play Game Services and
 * passes the age check, rechecking on enable, on each service availability event and on each pause
 * or resume. A click initializes the game service manager, with its last flag set on iPhone or for
 * users who pass the age check.
 */
using UnityEngine;

public class sbGooglePlusLoginButton : MonoBehaviour
{
	public GameObject googleButton;
	
	public void RefreshButtonVisual ()
	{
        if (PlayGameServices.isSignedIn() || !sbGameData.Instance.isUserOldEnough())
		{
			googleButton.SetActive (false);
		}
		else
		{
			googleButton.SetActive (true);
		}
	}
	
	public void OnGoogleLoginClicked()
	{
		GameServiceManager.Init(false, true, false, Application.platform == RuntimePlatform.IPhonePlayer || sbGameData.Instance.isUserOldEnough());
	}
	
	/// <summary>
	/// Event Handlers
	/// </summary>
	#region Event Handlers
	public void OnGameServiceAvailable(bool isAvailable)
	{
		RefreshButtonVisual();
	}
	#endregion
	
	#region Event Subscribe
	void OnEnable()
	{
		GameServiceManager.gameServiceAvailableEvent += OnGameServiceAvailable;
		RefreshButtonVisual ();
	}
	
	/// <summary>
	/// Event Unsubscribe
	/// </summary>
	void OnDisable()
	{
		GameServiceManager.gameServiceAvailableEvent -= OnGameServiceAvailable;
	}
	#endregion

	void OnApplicationPause(bool pauseStatus)
	{
		RefreshButtonVisual();
	}
}
