/*
 * Keeps the player's Facebook friend data for a Unity game through the Prime31 plugin. It logs in,
 * fetches the friend list, keeps friends who have the app in a private buffer, and saves that
 * buffer as hand-built JSON through sbGameData. Start loads the saved buffer, adds two fixed fake
 * friends and builds the visible list, and later changes rebuild that list from the buffer.
 * Visible friends act as helpers who become selectable again 24 hours after their timeOfHelp, and
 * one is picked at random into currentlySelectedHelper. It also caches friend pictures as PNG
 * files, shows localized alerts for plugin failure events, and sends app invites and story posts.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Prime31;
using System.IO;
using MiniJSON;
using AssemblyCSharp;

public class sbFacebookManager : SingletonMonoBehaviour<sbFacebookManager>
{
	/// <summary>
	/// Helper picked by generateNewSelectedFriend; its id is matched against the buffer when it is
	/// marked as used.
	/// </summary>
	public sbFacebookFriend currentlySelectedHelper;
	public sbFacebookLoginButton FacebookLoginButton;
	/// <summary>
	/// Filled by graphRequestCompletion with the fetched friends that are not moved into the
	/// buffer; it is cleared only when a response contains a friends field.
	/// </summary>
	public List<sbFacebookFriend> clientFriendList = new List<sbFacebookFriend>();
	/// <summary>
	/// Source of truth for helpers: the fake friends plus fetched friends that carry the installed
	/// field. It is what gets saved and reloaded, and the visible list is always rebuilt from it.
	/// </summary>
	private List<sbFacebookFriend> bufferClientFriendListThatAreLoggedIn = new List<sbFacebookFriend>();
	/// <summary>
	/// Filtered copy of the buffer made by UpdateVisibleFriendsList; the availability checks and
	/// the random pick read only this list.
	/// </summary>
	public List<sbFacebookFriend> visibleFriendListThatAreLoggedIn = new List<sbFacebookFriend>();

	public List<sbFacebookFriend> inviteList = new List<sbFacebookFriend>(); 	// This list contains the friends we tag to friend invites

    /// <summary>
    /// Set by InitializeLocalFriendImagesSetup, so that method must run before any image path is
    /// built.
    /// </summary>
    public static string FRIEND_IMAGES_FOLDER_PATH;
    
	public static string USER_ID;

	public static string FAKE_ZEE_ID = "fakeZeeID"; // Zeee static id tag is fakeZeeID
	public static string FAKE_SONIA_ID = "fakeSoniaID"; // Sonia

	public static event Action graphRequestCompletedEvent;
	public static event Action preLoginRequest;
    /// <summary>
    /// Set only by the explicit login path so that WelcomeMessage greets once after that login and
    /// not after automatic session reopenings.
    /// </summary>
    private bool _forceLogin;
    /// <summary>
    /// Limits the user id request to one retry; the shown code only ever sets it to true.
    /// </summary>
    private bool _userIdRetried;

	public List<sbFacebookFriend> GetClientFriendList()
	{
		return clientFriendList;
	}
	//Callbacks declared in FacebookManager.cs


    public void SendPreLoginRequestDelegate()
    {
        // Must be set before subscribers run and before the session opens, because WelcomeMessage
        // checks it when sessionOpenedEvent fires.
        _forceLogin = true;

        if (preLoginRequest != null)
        {
            preLoginRequest();
        }
    }

	void Start()
	{
		//Important, otherwise you get this error message :( InvalidCastException: Invalid cast from 'System.Double' to 'System.Int64'
		Prime31.Json.useSimpleJson = true;
		// Order matters: the image folder path is set first, the saved buffer is loaded before the
		// fake friends are added so findADropFriend can skip ones already saved, and the visible
		// list is built last from the result.
		FacebookCombo.init();
        InitializeLocalFriendImagesSetup();

		extractDropFriendData();

		addFakeFriends();

		UpdateVisibleFriendsList();		
		
		if (sbGameData.Instance.isUserOldEnough())
		{
			// The friend fetch and user id request only happen for users who pass the age check
			// and already have a valid session.
			updateFriendList();
			
			// update UserId //NOTE Sometimes login fails because it gets fired before FacebookCombo can initialize
			if (FacebookCombo.isSessionValid())
			{
				Facebook.instance.graphRequest("me?fields=id", Prime31.HTTPVerb.GET, complitionHandlerForUserId);
			}
		}
	}
    
	/// <summary>
	/// On success, stores the returned id through sbGameData and asks the login button for the
	/// profile picture. On error, it re-sends the same request once, and only while the session is
	/// still valid.
	/// </summary>
	public void complitionHandlerForUserId(string error, object result)
	{
		if (error != null)
		{
			// Retries once, and only while the session is valid.
			if (FacebookLoginButton != null && FacebookCombo.isSessionValid() && !_userIdRetried)
			{
				_userIdRetried = true;
				FacebookLoginButton.RefreshButtonVisual(FacebookCombo.isSessionValid());
				FacebookLoginButton.RefreshLoadingCircle();
				
				// Try again
				Facebook.instance.graphRequest("me?fields=id", Prime31.HTTPVerb.GET, complitionHandlerForUserId);
			}
		}
		else
		{
			Prime31.Utils.logObject(result);
			// The result is expected to be a dictionary; if it has no id key, nothing is saved.
			Dictionary<string, object> dict = (Dictionary<string, object>)result; 
			object value;
			if (dict.TryGetValue("id", out value))
			{	
				sbGameData.Instance.UpdateSavedUsersFacebookId( (string)value );

				if (FacebookLoginButton != null && FacebookCombo.isSessionValid())
				{
					FacebookLoginButton.GetUsersFacebookProfilePic();
				}
			}
		}
	}

    /// <summary>
    /// Creates the picture cache folder under the persistent data path if it is missing and
    /// publishes its path in the static field.
    /// </summary>
    public void InitializeLocalFriendImagesSetup()
    {
        String path = Application.persistentDataPath + "/FriendImages";

        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        sbFacebookManager.FRIEND_IMAGES_FOLDER_PATH = path;
    }

    private String GenerateFriendImagePath(String friendId)
    {
        // One file per friend id, for example id 42 maps to FriendImages/42.png; the id is used
        // as-is in the file name.
        String path = sbFacebookManager.FRIEND_IMAGES_FOLDER_PATH +  "/" + friendId + ".png"; 
        return path;
    }

    /// <summary>
    /// Writes the texture as PNG only when no file exists yet for this friend, so an existing
    /// cached picture is never replaced here; a null texture writes nothing.
    /// </summary>
    public void SaveFacebookImageToDevice(Texture2D tex, String friendId)
    {
        if (!doesFriendHaveSavedImage(friendId))
        {
            String savePath = GenerateFriendImagePath(friendId);

            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
            if (tex != null)
            {
                var bytes = tex.EncodeToPNG();
                using (var imageFile = File.Create(savePath))
                {
                    imageFile.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }

    /// <summary>
    /// Always returns a texture. With no cached file, it returns the blank 128 by 128 texture;
    /// otherwise LoadImage replaces it with the decoded PNG at the file's own size.
    /// </summary>
    public Texture2D GetSavedFacebookImageFromDevice(String friendId)
    {
        Texture2D texture = new Texture2D(128, 128); 

        if (doesFriendHaveSavedImage(friendId))
        {
            String loadPath = GenerateFriendImagePath(friendId);

            byte[] b;
            using (FileStream f = File.OpenRead(loadPath))
            {
                // The buffer is sized to the whole file so a single array holds the PNG bytes
                // passed to LoadImage.
                b = new byte[f.Length];
                while (f.Read(b, 0, b.Length) > 0){}
            }
            texture.LoadImage(b);
        }

        return texture;
    }

    public bool doesFriendHaveSavedImage(String friendID)
    {
        return File.Exists(GenerateFriendImagePath(friendID));
    }

	private void updateFriendList()
	{
        if (FacebookCombo.isSessionValid())
		{
            RefreshFriendList();
		}
	}

    public void RefreshFriendList()
    {
        // Requests each friend's name, id and installed field in one call; the reply is handled by
        // graphRequestCompletion.
        String command = "me?fields=friends.name,friends.id,friends.installed";
        Facebook.instance.graphRequest(command, Prime31.HTTPVerb.GET, graphRequestCompletion);
    }

	public void LoginUser()
	{
        // Does nothing when a session is already valid. Otherwise it turns the friend display on,
        // starts the login and raises the pre-login event, which also arms the welcome alert.
        if (!FacebookCombo.isSessionValid())
        {
            sbGameData.Instance.UpdateShowFacebookFriendsValue(true);

            FacebookCombo.loginWithReadPermissions(new string[] { "basic_info" });

            SendPreLoginRequestDelegate();
        }
	}

	/// <summary>
	/// Each handler added here is removed in OnDisable, so every enable and disable pair leaves one
	/// subscription at most.
	/// </summary>
	void OnEnable()
	{
		// Listen to all impotant events
		FacebookManager.sessionOpenedEvent += updateFriendList;
		FacebookManager.sessionOpenedEvent += WelcomeMessage;
		FacebookManager.loginFailedEvent += LoginFailedPrompt;
		FacebookManager.dialogFailedEvent += DialogFailedPrompt;
		FacebookManager.graphRequestFailedEvent += GraphRequestFailedPrompt;
		FacebookManager.reauthorizationFailedEvent += ReauthFailedPrompt;
		FacebookManager.shareDialogFailedEvent += ShareDialogueFailedPrompt;

        sbMainController.Instance.onAgeGateCallBack += UpdateVisibleFriendsList;
	}


	void OnDisable()
	{
		// Remove all event handlers
		FacebookManager.sessionOpenedEvent -= updateFriendList;
		FacebookManager.sessionOpenedEvent -= WelcomeMessage;
		FacebookManager.loginFailedEvent -= LoginFailedPrompt;
		FacebookManager.dialogFailedEvent -= DialogFailedPrompt;
		FacebookManager.graphRequestFailedEvent -= GraphRequestFailedPrompt;
		FacebookManager.reauthorizationFailedEvent -= ReauthFailedPrompt;
		FacebookManager.shareDialogFailedEvent -= ShareDialogueFailedPrompt;

        // The main controller may already be destroyed during shutdown, so it is checked before
        // unsubscribing.
        if (sbMainController.Instance != null)
        {
            sbMainController.Instance.onAgeGateCallBack -= UpdateVisibleFriendsList;
        }
	}

	void WelcomeMessage()
	{
        if (_forceLogin)
        {
            NativeBridge.ShowAlert(Localization.instance.Get("login_success_title"), Localization.instance.Get("login_success_message"),
                Localization.instance.Get("menu_ok"),
                "", "",
                "Camera", "PopupCallback",
                true, 0, 0);
            // Cleared so that later session openings, such as after resume, show no alert.
            _forceLogin = false;
        }
	} 

	void LoginFailedPrompt(P31Error error)
	{
        // A failed login turns the friend display off and logs out before the alert is shown.
        sbGameData.Instance.UpdateShowFacebookFriendsValue(false);
        FacebookCombo.logout();

		// Error code -1009 selects the facebook_no_connection text; any other code gets the
		// generic login failure text.
		if (error.code  == -1009)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("login_failed_title"), Localization.instance.Get("facebook_no_connection"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
		else
		{
			NativeBridge.ShowAlert(Localization.instance.Get("login_failed_title"), Localization.instance.Get("login_failed_message"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
	}

	void DialogFailedPrompt(P31Error error)
	{
		// Only the -1009 code shows an alert here; other dialog failures are silent.
		if (error.code  == -1009)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("dialog_failed_title"), Localization.instance.Get("facebook_no_connection"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
	}

	void GraphRequestFailedPrompt(P31Error error)
	{
		if (error.code  == -1009)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("graphRequest_failed_title"), Localization.instance.Get("facebook_no_connection"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
		else
		{
			NativeBridge.ShowAlert(Localization.instance.Get("graphRequest_failed_title"), Localization.instance.Get("graphRequest_failed_message"),
                Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}

	}

	void ReauthFailedPrompt(P31Error error)
	{
		if (error.code  == -1009)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("reauthorization_failed_title"), Localization.instance.Get("facebook_no_connection"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
		else
		{
			NativeBridge.ShowAlert(Localization.instance.Get("reauthorization_failed_title"), Localization.instance.Get("reauthorization_failed_message"),
                Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
	}

	void ShareDialogueFailedPrompt(P31Error error)
	{
		if (error.code  == -1009)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("shareDialog_failed_title"), Localization.instance.Get("facebook_no_connection"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
		else
		{
			NativeBridge.ShowAlert(Localization.instance.Get("shareDialog_failed_title"), Localization.instance.Get("shareDialog_failed_message"),
                Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
	}

	/// <summary>
	/// When the app resumes, the friend list is fetched again if the session is valid.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus == false )
		{
			updateFriendList();
		}
	}

	/// <summary>
	/// Resets the matching friend's timeOfHelp to the default value. The default plus 24 hours is
	/// far in the past, so the friend is available again at once. The visible list is then rebuilt
	/// and the buffer saved.
	/// </summary>
	public void refreshFriend(string friendID)
	{
		for (int i = 0; i < bufferClientFriendListThatAreLoggedIn.Count; i++)
		{
			if(bufferClientFriendListThatAreLoggedIn[i].id.CompareTo(friendID)==0){
				// Each matching entry is read, changed and written back into the list at the same
				// index.
				sbFacebookFriend tempFriend =bufferClientFriendListThatAreLoggedIn[i];
				tempFriend.timeOfHelp = default(DateTime);		
				bufferClientFriendListThatAreLoggedIn[i] = tempFriend;
			}
		}
		UpdateVisibleFriendsList();
		convertLisToStringAndSaveData();
	}

	/// <summary>
	/// Marks the current helper as used now and increments timesAsHelper on every buffer entry with
	/// the same id. The buffer is then saved and the visible list rebuilt, so the helper drops out
	/// of availability for 24 hours.
	/// </summary>
	public void currentlySelectedHelperIsUsed()
	{
		for (int i = 0; i < bufferClientFriendListThatAreLoggedIn.Count; i++)
		{
			if(bufferClientFriendListThatAreLoggedIn[i].id.CompareTo(currentlySelectedHelper.id)==0){
				sbFacebookFriend tempFriend = bufferClientFriendListThatAreLoggedIn[i];
				tempFriend.timeOfHelp = DateTime.Now;
				tempFriend.timesAsHelper++;
				bufferClientFriendListThatAreLoggedIn[i] = tempFriend;
			}
		}
		convertLisToStringAndSaveData();
		UpdateVisibleFriendsList();
	}

	// Returns true if a friend from friendList is in the drop friend list.
	public bool findADropFriend(string friendID)
	{
		sbFacebookFriend dropFriend = bufferClientFriendListThatAreLoggedIn.Find (_ff => _ff.id == friendID);
		
		// A match is judged only by the returned entry having a non-null id.
		if (dropFriend.id != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A friend counts as available only when now is strictly later than timeOfHelp plus 24 hours.
	/// For example, help given at 10:00 on day 1 gives a count at 10:01 on day 2 but not at 09:59.
	/// </summary>
	public int countAvailableDropFriends()
	{
		int friendCounter = 0;
		for(int i =0; i < visibleFriendListThatAreLoggedIn.Count; i++)
		{
			DateTime rightNow = DateTime.Now;
			DateTime available = visibleFriendListThatAreLoggedIn[i].timeOfHelp.AddHours (24);
			int result = DateTime.Compare (rightNow, available);

			if (result > 0)
			{
				friendCounter ++;
			}
		}
		return friendCounter;
	}

	/// <summary>
	/// Same 24-hour rule as countAvailableDropFriends, but it returns at the first available
	/// friend; an empty visible list gives false.
	/// </summary>
	public bool hasAvailableDropFriends()
	{
		for (int i = 0; i < visibleFriendListThatAreLoggedIn.Count; i++)
		{
			DateTime rightNow = DateTime.Now;
			DateTime available = visibleFriendListThatAreLoggedIn[i].timeOfHelp.AddHours (24);
			int result = DateTime.Compare (rightNow, available);

			if (result > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the helper id to the marker "???" and then tries up to 1000 random indexes into the
	/// visible list until an available friend is found. If no try succeeds, the id stays "???".
	/// </summary>
	public void generateNewSelectedFriend()
	{
		currentlySelectedHelper.id = "???";
		if (hasAvailableDropFriends())
		{
			int wildTries = 0;
			int chosenOne = 0;			
	
			int countFriends = visibleFriendListThatAreLoggedIn.Count;
			
			int result = 0;			
			DateTime rightNow = DateTime.Now;
			while(currentlySelectedHelper.id.CompareTo("???") ==0 && wildTries < 1000)
			{
				wildTries++;
				// The upper bound of the integer Random.Range is exclusive, so the index runs from
				// 0 to countFriends minus 1.
				chosenOne = UnityEngine.Random.Range(0, countFriends);
				DateTime available = visibleFriendListThatAreLoggedIn[chosenOne].timeOfHelp.AddHours (24);			
				result = DateTime.Compare (rightNow, available);

				if (result> 0)
				{
					currentlySelectedHelper	= visibleFriendListThatAreLoggedIn[chosenOne];
				}
			}
		}

	}

	/// <summary>
	/// Forgets the saved user id and hides real friends. The rebuilt visible list then holds only
	/// the two fake friends, while the buffer itself is left as it is.
	/// </summary>
	public void clearAllFriendData()
	{
		sbGameData.Instance.UpdateSavedUsersFacebookId(string.Empty);
        _forceLogin = false;
        sbGameData.Instance.UpdateShowFacebookFriendsValue(false);
        UpdateVisibleFriendsList();
	}

	/// <summary>
	/// Every field is written as a quoted string, numbers and dates included, which is why
	/// extractDropFriendData parses them back from strings. Dates use DateTime's default string
	/// form for the current culture.
	/// </summary>
	private void convertLisToStringAndSaveData()
	{
		// The JSON is built by hand; a name's backslashes and quotes are escaped so the saved text
		// stays valid. extractDropFriendData parses this same shape.
		string listToStringArray = "{\"data\": [";

		for(int i =0; i < bufferClientFriendListThatAreLoggedIn.Count; i++)
		{
			if (i>0){
				listToStringArray += ",";
			}
			listToStringArray +=  "{\"id\": \"" + bufferClientFriendListThatAreLoggedIn[i].id +
								"\", \"name\": \"" + bufferClientFriendListThatAreLoggedIn[i].name.Replace("\\", "\\\\").Replace("\"", "\\\"") +
                                "\", \"profilePicURL\": \"" + bufferClientFriendListThatAreLoggedIn[i].profilePicURL +
                                "\", \"timesHelped\": \"" + bufferClientFriendListThatAreLoggedIn[i].timesHelped +
								"\", \"timesAsHelper\": \"" + bufferClientFriendListThatAreLoggedIn[i].timesAsHelper +
								"\", \"timeOfHelp\": \"" + bufferClientFriendListThatAreLoggedIn[i].timeOfHelp +
								"\", \"lastInviteTime\": \"" + bufferClientFriendListThatAreLoggedIn[i].lastInviteTime +
								"\"}";
		}
		listToStringArray += "]}";
		sbGameData.Instance.UpdateSavedDropFriendData(listToStringArray);
	}

	private void extractDropFriendData()
	{
		// The buffer is cleared first, so anything not yet saved is lost when this runs.
		bufferClientFriendListThatAreLoggedIn.Clear ();
		string loadString =  sbGameData.Instance.userDropFriends;

		// A null or empty saved string leaves the buffer empty and saves nothing.
		if (loadString != null && loadString.CompareTo(String.Empty) != 0)
		{
            Dictionary<string, object> dict = MiniJSON.Json.Deserialize(loadString) as Dictionary<string, object>;

            object value;
            List<object> friendData = new List<object>();
            if (dict.TryGetValue("data", out value))
            {	
                friendData = (List<object>)value;
                if (friendData.Count > 0)
                {
                    for(int i =0; i < friendData.Count; i++)
                    {
                        Dictionary<string, object> friendBuffer = (Dictionary<string, object>)friendData[i];
                
                        sbFacebookFriend tempFriend = new sbFacebookFriend();
                        tempFriend.id = (string) friendBuffer["id"];
                        tempFriend.name = (string) friendBuffer["name"];

                        tempFriend.profilePicURL = (string) friendBuffer["profilePicURL"];

                        int timesHelped=0;
                        // TryParse leaves the count at 0 when the saved text is not a number.
                        int.TryParse( (string) friendBuffer["timesHelped"], out timesHelped);
                        tempFriend.timesHelped = timesHelped;

                        int timesAsHelper=0;
                        int.TryParse( (string) friendBuffer["timesAsHelper"], out timesAsHelper);
                        tempFriend.timesAsHelper = timesAsHelper;

                        // Convert.ToDateTime reads the text with the current culture and throws
                        // when the text is not a date.
                        tempFriend.timeOfHelp = Convert.ToDateTime( (string) friendBuffer["timeOfHelp"]);
                        tempFriend.lastInviteTime = Convert.ToDateTime( (string) friendBuffer["lastInviteTime"]);

                        bufferClientFriendListThatAreLoggedIn.Add(tempFriend);

                    }
                }
            }

			// The loaded entries are written straight back, which re-saves the data in the same
			// shape.
			convertLisToStringAndSaveData();
		}
	}

	private void addFakeFriends()
	{
		// Two fixed entries are built as JSON and go through the same parse path as fetched
		// friends; an entry whose id is already in the buffer is skipped.
		string jsonFakeFriends = "{\"data\": [{\"first_name\": \"Zee\", \"id\": \"" + FAKE_ZEE_ID + "\"}, " +
								"{\"first_name\": \"Sonia\", \"id\": \"" + FAKE_SONIA_ID + "\"}]}";

        Dictionary<string, object> dict = MiniJSON.Json.Deserialize(jsonFakeFriends) as Dictionary<string, object>;

        object value;
        List<object> friendData = new List<object>();
        if (dict.TryGetValue("data", out value))
        {	
            friendData = (List<object>)value;
            if (friendData.Count > 0)
            {
                for(int i =0; i < friendData.Count; i++)
                {
                    Dictionary<string, object> friendBuffer = (Dictionary<string, object>)friendData[i];

                    if (!findADropFriend((string) friendBuffer["id"])) {
                        sbFacebookFriend tempFriend = new sbFacebookFriend();

                        tempFriend.id = (string) friendBuffer["id"];

                        tempFriend.name = (string) friendBuffer["first_name"];

                        tempFriend.profilePicURL = "http://graph.facebook.com/" + (string) friendBuffer["id"] + "/picture?type=large";

                        bufferClientFriendListThatAreLoggedIn.Add(tempFriend);
                    }
                }
            }

        }

		// Saves even when nothing was added, so the stored string always reflects the buffer after
		// start-up.
		convertLisToStringAndSaveData ();
	}

	private void UpdateVisibleFriendsList()
	{
		visibleFriendListThatAreLoggedIn.Clear ();

		for (int i = 0; i < bufferClientFriendListThatAreLoggedIn.Count; i++)
		{
            // With friend display off or the age check failed, only entries whose id equals
            // FAKE_ZEE_ID or FAKE_SONIA_ID are copied. For example, a buffer of the two fake
            // friends and three real ones gives a visible list of just the two fake friends.
            if (!sbGameData.Instance.showFacebookFriends || !sbGameData.Instance.isUserOldEnough())
            {
                if (bufferClientFriendListThatAreLoggedIn[i].id.CompareTo(FAKE_ZEE_ID) != 0 && bufferClientFriendListThatAreLoggedIn[i].id.CompareTo(FAKE_SONIA_ID) != 0)
                    continue;
            }

			sbFacebookFriend tempFriend = bufferClientFriendListThatAreLoggedIn[i];
			visibleFriendListThatAreLoggedIn.Add (tempFriend);
		}


	}

	/// <summary>
	/// Errors are ignored here; failure alerts come from graphRequestFailedEvent. On success,
	/// friends with the installed field who are not yet in the buffer are added to it, and every
	/// other fetched friend goes to clientFriendList.
	/// </summary>
	private void graphRequestCompletion( string error, object result )
	{
        if (error != null)
        {
        }
        else
        {
			Dictionary<string, object> dict = (Dictionary<string, object>) result;

			object value;
			List<object> friendData = new List<object> ();
			if (dict.TryGetValue ("friends", out value)) {	
				clientFriendList.Clear ();
				friendData = (List<object>)((Dictionary<string, object>)value) ["data"];
				if (friendData.Count > 0) {
					for (int i = 0; i < friendData.Count; i++) {
						sbFacebookFriend tempFriend = new sbFacebookFriend ();

						Dictionary<string, object> friendBuffer = (Dictionary<string, object>)friendData [i];
						tempFriend.id = (string)friendBuffer ["id"];

						tempFriend.name = (string)friendBuffer ["name"];

						tempFriend.profilePicURL = "http://graph.facebook.com/" + (string)friendBuffer ["id"] + "/picture?type=large";

						//Return only friends with the app
						if (friendBuffer.TryGetValue ("installed", out value) && !findADropFriend ((string) friendBuffer ["id"])) {
								bufferClientFriendListThatAreLoggedIn.Add (tempFriend);
						}	else {
							clientFriendList.Add (tempFriend);
						}
							
					}
			
					// The buffer is saved before extractDropFriendData runs. That call clears and
					// reloads the buffer from the saved string, so new entries would be lost if
					// this order were reversed.
					convertLisToStringAndSaveData ();
				}
			}
			// Runs on every successful response, whether or not the friends field was present.
			extractDropFriendData ();


			UpdateVisibleFriendsList ();

			//Invoke an event
            if (graphRequestCompletedEvent != null)
            {
                // Raised only after the buffer and visible list are up to date, so listeners can
                // read them.
                graphRequestCompletedEvent();
            }
        }
	}

	// Use this for dragging friends from outside the app
	public void OnSendInvites ()
	{
		// Without a session, the user is first asked to confirm. The answer comes back by name to
		// UserWasAskedExtraDropFriends on this object.
		if (!FacebookCombo.isSessionValid())
		{
			NativeBridge.ShowAlert(Localization.instance.Get("friends_add_friends_title"), Localization.instance.Get("friends_add_friends_confirmation_question"),
				Localization.instance.Get("friends_deny_adding_friends_button"),
				Localization.instance.Get("friends_accept_adding_friends_button"), "",
				gameObject.name, "UserWasAskedExtraDropFriends",
				true, 0, 0);
		}
		else
		{
			ParseFriendsAndInvitetFriends();
		}
	}

	private void UserWasAskedExtraDropFriends(string message)
	{
		// A reply of "1" turns the friend display on and sends invites; any other reply shows the
		// could-not-add alert.
		if (message.CompareTo("1")==0){ // They want to add extra drop friends, so be nice
			sbGameData.Instance.UpdateShowFacebookFriendsValue(true);

			ParseFriendsAndInvitetFriends();
		}
		else 
		{
			NativeBridge.ShowAlert(Localization.instance.Get("friends_could_not_add_friends_title"), Localization.instance.Get("friends_could_not_add_friends_message"),
				Localization.instance.Get("menu_ok"),
				"", "",
				"Camera", "PopupCallback",
				true, 0, 0);
		}
	}

	/// <summary>
	/// Builds an apprequests dialog for app non-users. Ids in inviteList are joined with commas, so
	/// a, b and c become "a,b,c". With an empty list, no "to" entry is added.
	/// </summary>
	public void ParseFriendsAndInvitetFriends()
	{
		Dictionary<string, string> newRequest = new Dictionary<string, string>();
		
		newRequest.Add("method", "apprequests");

        newRequest.Add("message", Localization.instance.Get("facebook_app_request_message"));
		newRequest.Add("filters", "app_non_users");
		string parsedFriendList = string.Empty;
		for (int i =0; i < inviteList.Count; i++)
		{
			if (i==0) {
				parsedFriendList += inviteList[i].id;
			} else {
				parsedFriendList = parsedFriendList + "," + inviteList[i].id;
			}
		}

		if (inviteList.Count > 0) {
			newRequest.Add("to", parsedFriendList);
		}

		FacebookCombo.showDialog("apprequests", newRequest);
	}

	/// <summary>
	/// Returns true only when a valid session lists publish_actions; basic_info is only logged.
	/// </summary>
	public bool DoesUserHavePublishPermissions()
	{
		Debug.Log ("DoesUserHavePublishPermissions");
		bool returnIsSet = false;
		if (FacebookCombo.isSessionValid())
		{
			List<object> throughPermissionList = FacebookCombo.getSessionPermissions();
			Debug.Log (throughPermissionList);
			for (int i = 0; i < throughPermissionList.Count; i++)
			{
				Debug.Log ("throughPermissionList: "+throughPermissionList[i]);
				string buffer = "" + throughPermissionList[i];
				if(buffer.CompareTo("basic_info") ==0) {
					Debug.Log ("throughPermissionList: found " + throughPermissionList[i]);
				}
				if(buffer.CompareTo("publish_actions") ==0) {
					Debug.Log ("throughPermissionList: found " + throughPermissionList[i]);
					returnIsSet = true;
				}
			}
		}
		return returnIsSet;
	}

	public void GetWritePermissions()
	{
		Debug.Log ("GetWritePermissions");
		// Asks for publish_actions with friends as the audience only when a session is already
		// valid; otherwise it does nothing.
		if (FacebookCombo.isSessionValid())
		{
			Debug.Log ("reauthorizeWithPublishPermissions");
			FacebookCombo.reauthorizeWithPublishPermissions(new string[] {"publish_actions"}, FacebookSessionDefaultAudience.Friends);
		}
	}

	/// <summary>
	/// Posts an action through a graph command whose parameter is part of the path; the result is
	/// only logged.
	/// </summary>
	public void PostStory1()
	{
		string command = "me/globlins:completed?world=YOUR_WORLD_OBJECT_ID";
		Facebook.instance.graphRequest(command, Prime31.HTTPVerb.POST, graphRequestCompletionPostStory);
	
	}

	public void PostStory2()
	{


		// Same action as PostStory1, but the parameter is sent as a dictionary; on success
		// PostStoryCompletion issues two further posts.
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["world"] = "YOUR_WORLD_OBJECT_ID";
		Facebook.instance.graphRequest( "me/globlins:completed", Prime31.HTTPVerb.POST, dict, new Action<string, object>( PostStoryCompletion ) );
	}

	private void PostStoryCompletion(string error, object result)
	{
		Debug.Log ("PostStoryCompletion");
		if (error != null)
		{
			Debug.LogError (error);
		}
		else
		{
			Prime31.Utils.logObject(result);

			Debug.Log ("Facebook.instance.postMessageWithLink");
			// Both posts share postingMessageCompletionFunction, which only logs each result or
			// error.
			Facebook.instance.postMessageWithLink(string.Empty, "https://www.facebook.com/YOUR_PAGE_ID", "World Completed Post", postingMessageCompletionFunction);
			
			Debug.Log ("Facebook.instance.post");
			Facebook.instance.post("https://www.facebook.com/YOUR_PAGE_ID", postingMessageCompletionFunction);
		}
	}

	private void graphRequestCompletionPostStory( string error, object result )
	{
		Debug.Log ("graphRequestCompletionPostStory");
		if (error != null)
		{
			Debug.LogError (error);
		}
		else
		{
			Prime31.Utils.logObject(result);
		}
	}


	private void postingMessageCompletionFunction(string error, object result)
	{
		Debug.Log ("postingMessageCompletionFunction");
		if (error != null)
		{
			Debug.LogError(error);
		}
		else
		{
			Prime31.Utils.logObject(result);
		}
	}

}
