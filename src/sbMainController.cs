/*
 * Boots the game and then handles every screen change. A startup coroutine shows the logo, loads
 * saved and editor data, checks the saved language, asks the age gate once, wires store,
 * achievement and reward events, and shows the title screen followed by either the main menu or a
 * first-launch intro level. After startup, menus, levels, the editor and editor play mode are each
 * swapped in through one fading LoadScene coroutine. That coroutine destroys the previous root
 * object, frees memory and calls a builder that stores the new root in _currentObject. The
 * isLoading flag lets only one swap run at a time and also blocks Back handling and auto-pause
 * during a swap.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;

public class sbMainController : SingletonMonoBehaviour<sbMainController>
{
	private enum ImportedLevelOutcome
	{
		None,
		Created,
		Corrupted
	}

	/// <summary>
	/// Root object of the screen now shown. Builders set it, LoadScene destroys it before the next
	/// one is built, and currentPage reports its name ("Game" for levels and the editor).
	/// </summary>
	private GameObject _currentObject;
    /// <summary>
    /// Set only by a valid age answer; LoadGame polls it so startup stays on the title screen until
    /// the user has entered an age.
    /// </summary>
    private bool _hasAgeGateBeenAsked;
    public System.Action onLoadLevel;
	public System.Action<string> onTextAssetLoaded;
    public System.Action onAgeGateCallBack;

    public string currentPage
    {
		// Empty while nothing is shown, e.g. during startup before the menu exists or between the
		// destroy and the rebuild in LoadScene.
		get { return _currentObject == null ? string.Empty : _currentObject.name; }
    }
	
	/// <summary>
	/// Receives the OnBackPressed message when Escape is pressed; LoadScene clears it so Back never
	/// reaches an object from the screen being torn down.
	/// </summary>
	public GameObject selectedObject
	{
		get;
		set;
	}

    /// <summary>
    /// True from the moment a Load method starts LoadScene until the fade-in at its end finishes;
    /// the Load methods do nothing while it is set.
    /// </summary>
    public bool isLoading
    {
		get;
		private set;
    }

    private void Awake ()
	{
		StartCoroutine("LoadGame");
	}

    /// <summary>
    /// Each fade is awaited by polling isFading, and Time.time is sampled after fade-ins so the
    /// logo and the menu each stay visible for at least one second. The first-launch path skips the
    /// main menu: it plays the intro movie, marks video 0 as seen and builds level "1" of world 0
    /// directly through CreateLevel instead of LoadScene.
    /// </summary>
    private IEnumerator LoadGame()
    {
        // The fade prefab is added and given a frame before CameraFade.Instance is used below.
        NGUITools.AddChild(gameObject, Resources.Load("Prefabs/Fade") as GameObject);
        yield return null;

        // Load the data
		sbGameData.Instance.LoadData();
		sbEditorData.Instance.LoadData();

        // Show the logo
        GameObject splashScreen = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Prefabs/LorrorioLogo"));
        CameraFade.Instance.Fade(true, 0.5f);
        while (CameraFade.Instance.isFading) yield return null;
        float time = Time.time;

        // Check if the language exists
        string currentLanguage = sbGameData.Instance.language;
        bool doesLanguageExist = false;
        // The saved language name must match a localization language exactly; a name missing from
        // the list falls back to English, and that fallback is written back to the saved data.
        for (int i = 0; i < Localization.instance.languages.Length; ++i)
        {
            if (currentLanguage == Localization.instance.languages[i].name)
            {
                doesLanguageExist = true;
                Localization.instance.currentLanguage = currentLanguage;
                break;
            }
        }
        if (!doesLanguageExist)
        {
            sbGameData.Instance.language = "English";
            Localization.instance.currentLanguage = "English";
        }

        Instantiate(Resources.Load<GameObject>("Prefabs/FacebookGloblins"));
		// Shader warmup and gadget setup run while the logo is up, inside its one-second minimum,
		// so their cost is hidden behind it.
		Shader.WarmupAllShaders();
        sbGadget.Init();

        // Wait 1 second to make sure the logo is shown
        while (Time.time - time < 1f) yield return null;
		
		// Hide the splashscreen
		CameraFade.Instance.Fade(false, 0.5f);
        while (CameraFade.Instance.isFading) yield return null;
		time = Time.time;
        // The logo is removed before the title screen is added in the next frame; splashScreen is
        // then reused to hold the title screen.
        DestroyImmediate(splashScreen);
		yield return null;

        // Load the main menu
        splashScreen = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Prefabs/TitleScreen"));
        yield return null;

        CameraFade.Instance.Fade(true, 0.5f);
        while (CameraFade.Instance.isFading) yield return null;

        // Ask for age if it isn't done yet
        if (PlayerPrefs.GetInt("hasAgeBeenAsked", 0) == 0)
        {
            // The PlayerPrefs flag makes this a one-time question across launches, and it is only
            // written once a valid age comes back.
            PromptAgeGate();
            while (_hasAgeGateBeenAsked == false) yield return null;
        }

        Instantiate(Resources.Load("Prefabs/PlayHaven"));

        StoreManager.purchaseSuccessfulEvent += OnPurchaseSuccessful;
        StoreManager.purchaseFailedEvent += OnPurchaseFailed;
        // Purchase handlers are subscribed before Init so no result event raised during
        // initialization is missed.
        StoreManager.Init(((TextAsset)Resources.Load("Xml/products")).text);

        Achievement.loadAchievement += sbGameData.Instance.GetAchievementValue;
        Achievement.saveAchievement += sbGameData.Instance.SetAchievementValue;
        // The last argument is true on iPhone, and on other platforms only when the stored age
        // passes isUserOldEnough, which is why the age gate must be answered first.
        GameServiceManager.Init(false, true, false, Application.platform == RuntimePlatform.IPhonePlayer || sbGameData.Instance.isUserOldEnough());


        yield return new WaitForSeconds(1f);
        // Created opens straight into editor play mode; otherwise the main menu is built only for
        // players who have already seen the intro video, since new players go to the first level
        // below.
        if (HasImportedLevel() == ImportedLevelOutcome.Created)
        {
            CreateEditorPlayMode(null);
        }
        else if (sbGameData.Instance.HasSeenVideo(0))
        {
			// Create the main menu
			_currentObject = NGUITools.AddChild(gameObject, Resources.Load("Menus/MenuMain") as GameObject);
        }

        // Wait 1 second to make sure the main menu is shown
        while (Time.time - time < 1f) yield return null;

        // Hide the splashscreen
        CameraFade.Instance.Fade(false, 0.5f);
        while (CameraFade.Instance.isFading) yield return null;
		DestroyImmediate(splashScreen);
		splashScreen = null;
		yield return null;

        // Play the video after the logo if the is the first time playing
        if (!sbGameData.Instance.HasSeenVideo(0))
        {
            // First launch only: the movie plays with hidden controls, then a loading overlay
            // covers the build of world 0, level index 0.
            Handheld.PlayFullScreenMovie("gameIntro.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
            yield return new WaitForSeconds(2f);
            sbGameData.Instance.SetVideoAsSeen(0);

            yield return null;
            CameraFade.Instance.ShowLoading();
            yield return null;
            sbGameData.Instance.currentWorldId = 0;
            sbGameData.Instance.currentLevelId = 0;
            sbGameData.Instance.currentLevelName = "1";

            // The "firstLaunch" message tells CreateLevel not to play the intro movie a second
            // time.
            CreateLevel("firstLaunch");
            CameraFade.Instance.HideLoading();
		}

        // Show the actual game
        CameraFade.Instance.Fade(true, 0.5f);
        while (CameraFade.Instance.isFading) yield return null;

        PlayHavenManager.Instance.OnRewardGiven += RewardTriggerHandler;
        PlayHavenManager.Instance.ContentRequest("game_launch");

        // Starts the once-per-second play-time counter only after the game is on screen.
        InvokeRepeating("OnTimeUpdate", 0f, 1f);
    }

    /// <summary>
    /// Public so the age can be asked again later; it clears the flag first so any waiter treats
    /// the new question as unanswered.
    /// </summary>
    public void PromptAgeGate()
    {
        _hasAgeGateBeenAsked = false;
        NativeBridge.ShowAlert(Localization.instance.Get("age_gating_popup_title"), string.Empty, Localization.instance.Get("menu_ok"), string.Empty, string.Empty,
            name, "CallBackToConfirmThatTheUserPassesTheAgeGate", false, 2, 4);
    }

    /// <summary>
    /// Named callback for the native alert, receiving the typed text. Only whole numbers from 1 to
    /// 149 are accepted: "25" stores 25 and sets the flag, while "0", "abc" or "200" reopen the
    /// re-ask alert with this same callback, so the prompt repeats until the answer is valid.
    /// </summary>
    private void CallBackToConfirmThatTheUserPassesTheAgeGate(string message)
    {
        int age;
        if (int.TryParse(message, out age) == true && 0 < age && age < 150)
        {
            _hasAgeGateBeenAsked = true;
            sbGameData.Instance.UpdateUsersAge(age);
            PlayerPrefs.SetInt("hasAgeBeenAsked", 1);
            if (onAgeGateCallBack != null)
            {
                onAgeGateCallBack();
            }
        }
        else
        {
            NativeBridge.ShowAlert(Localization.instance.Get("age_gating_popup_reasking"), string.Empty, Localization.instance.Get("menu_ok"), string.Empty, string.Empty,
                name, "CallBackToConfirmThatTheUserPassesTheAgeGate", false, 2, 4);
        }
    }

	/// <summary>
	/// closeCallback is added to the popup's own close event, so the caller is told when the store
	/// popup is dismissed.
	/// </summary>
	public void OpenStorePopup (System.Action closeCallback = null)
	{
        GameObject storePopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupStore") as GameObject);
        storePopup.transform.localPosition = new Vector3(0f, 0f, -200f);
		
		if (closeCallback != null)
			storePopup.GetComponent<sbPopupStore>().closeCallback += closeCallback;
	}

    public void OpenRefillPopup()
    {
        GameObject refillPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupRefillDropBank") as GameObject);
        refillPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
    }

    /// <summary>
    /// Coin pack ids carry a 1-based pack number after the eight characters of "coinPack":
    /// "coinPack3" gives Substring(8) = "3" and reads coinPacks[2]. "refillBank" adds exactly the
    /// missing drops, e.g. 2 of 5 adds 3.
    /// </summary>
    private void OnPurchaseSuccessful (string productId)
	{
        if (productId.StartsWith("coinPack"))
        {
            int coins = sbGameData.coinPacks[int.Parse(productId.Substring(8)) - 1];
  			sbGameData.Instance.UpdateCoins(coins);
            sbTracking.SendStorePackBuyEvent(productId, coins.ToString());
        }
        else if (productId == "refillBank")
        {
            sbGameData.Instance.UpdateDropBank(sbGameData.maxDropsInBank - sbGameData.Instance.dropsInBank, true);
        }
	}

    private void OnPurchaseFailed ()
	{

	}
	
	/// <summary>
	/// Builds the prefab of this name from Menus/ through LoadScene; a call made while another load
	/// runs is dropped, not queued.
	/// </summary>
	public void LoadMenu (string prefabName, bool showLoading)
	{
		if (isLoading == false)
		{
	        isLoading = true;
			StartCoroutine(LoadScene(CreateMenu, prefabName, showLoading));
		}
	}
	
	private void CreateMenu (string prefabName)
	{
		_currentObject = NGUITools.AddChild(gameObject, Resources.Load("Menus/" + prefabName) as GameObject);
	}

    /// <summary>
    /// onLoadLevel is raised right after the coroutine starts, before CreateLevel has built the new
    /// level.
    /// </summary>
    public void LoadLevel()
	{
		if (isLoading == false)
		{
	        isLoading = true;
			StartCoroutine(LoadScene(CreateLevel, null, true));

            // Action when loading the level
            if (onLoadLevel != null)
            {
                onLoadLevel();
            }
		}
	}

	/// <summary>
	/// The world's XML node is indexed by currentWorldId and its child by currentLevelId. That
	/// child's type attribute selects the survival, puzzle or boss prefab, whose singleton then
	/// reads the same node. A type outside these three adds no level object, but the HUD, color
	/// manager, drops and music are still set up.
	/// </summary>
	private void CreateLevel (string message)
	{
        _currentObject = NGUITools.AddChild(gameObject);
		_currentObject.name = "Game";
		
        // Entering any level of world 0 replays the intro movie, skippable by input, except right
        // after LoadGame has played it.
        if (sbGameData.Instance.currentWorldId == 0 && message != "firstLaunch")
        {  
			Handheld.PlayFullScreenMovie("gameIntro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        }

		NGUITools.AddChild(_currentObject, Resources.Load("Game/HUD") as GameObject);
		NGUITools.AddChild(_currentObject, Resources.Load("Game/ColorManager") as GameObject);
        XmlNode levelNode = sbGameData.Instance.worldInfo[sbGameData.Instance.currentWorldId].xmlNode.ChildNodes.Item(sbGameData.Instance.currentLevelId);
		string levelType = levelNode.Attributes.GetNamedItem("type").Value;
		if (levelType == "survival")
		{
			NGUITools.AddChild(_currentObject, Resources.Load("Game/LevelSurvival") as GameObject);
            sbLevelSurvival.Instance.LoadFromXml(levelNode);
		}
		else if (levelType == "puzzle")
		{
			NGUITools.AddChild(_currentObject, Resources.Load("Game/LevelPuzzle") as GameObject);
            sbLevelPuzzle.Instance.LoadFromXml(levelNode);
		}
        else if (levelType == "boss")
        {
            NGUITools.AddChild(_currentObject, Resources.Load("Game/LevelBoss") as GameObject);
            sbLevelBoss.Instance.LoadFromXml(levelNode);
        }

		sbDrop.Init();
		// The music clip is chosen by world, e.g. world 2 plays "world2".
		sbSoundManager.Instance.PlayMusic("world" + sbGameData.Instance.currentWorldId, true);
	}

    public void LoadBlitz()
    {
        if (isLoading == false)
        {
            isLoading = true;
            StartCoroutine(LoadScene(CreateBlitz, null, true));
        }
    }

	private void CreateBlitz (string levelName)
	{
	}

	public void LoadLevelEditor()
	{
		if (isLoading == false)
		{
			isLoading = true;
			StartCoroutine(LoadScene(CreateLevelEditor, null, true));
		}
	}
	
	/// <summary>
	/// Uses the same root name "Game" as a level, with the editor HUD and level editor prefabs and
	/// the menu music.
	/// </summary>
	private void CreateLevelEditor (string levelName)
	{
        _currentObject = NGUITools.AddChild(gameObject);
		_currentObject.name = "Game";

		NGUITools.AddChild(_currentObject, Resources.Load("Game/HUD-Editor") as GameObject);
		NGUITools.AddChild(_currentObject, Resources.Load("Game/ColorManager") as GameObject);
		NGUITools.AddChild(_currentObject, Resources.Load("Game/LevelEditor") as GameObject);
		sbSoundManager.Instance.PlayMusic("menu", true);
	}
	
	public void ShowLevelEditorPopup ()
	{		
		StartCoroutine("StarShowingLevelEditorPopup");
	}
	
	/// <summary>
	/// Waits until no fade is running so the popup is not added during a screen transition; the two
	/// popup coroutines below follow the same pattern.
	/// </summary>
	private IEnumerator StarShowingLevelEditorPopup ()
	{
		while (CameraFade.Instance.isFading)
        {
            yield return null;
        }
		GameObject levelEditorPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupLevelEditor") as GameObject);
        levelEditorPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
	}
	
	public void ShowDeleteConfirmationPopup ()
	{
		StartCoroutine("StartShowingDeleteConfirmationPopup");
	}
	
	private IEnumerator StartShowingDeleteConfirmationPopup ()
	{
		while (CameraFade.Instance.isFading)
        {
            yield return null;
        }
		GameObject deleteMapPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupEditorDeleteConfirmation") as GameObject);
        deleteMapPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
	}
	
	public void ShowFileCorruptionPopup ()
	{
		StartCoroutine("StartShowingFileCorruptionPopup");
	}
	
	private IEnumerator StartShowingFileCorruptionPopup ()
	{
		while (CameraFade.Instance.isFading)
		{
			yield return null;
		}
		GameObject fileCorruptionPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupFileCorruption") as GameObject);
		fileCorruptionPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
	}
	
	public void LoadEditorPlayMode()
	{
		if (isLoading == false)
		{
			isLoading = true;
            StartCoroutine(LoadScene(CreateEditorPlayMode, null, true));
		}
	}

    /// <summary>
    /// Closes every open popup except one on the controller's own object, then loads the level node
    /// the editor data currently points at and plays the world 0 music.
    /// </summary>
    private void CreateEditorPlayMode(string levelName)
    {
		sbPopup[] popups = FindObjectsOfType<sbPopup>();
		foreach (sbPopup popup in popups)
        {
            if (popup.gameObject != gameObject)
            {
			    popup.OnClose();
            }
		}
		
        _currentObject = NGUITools.AddChild(gameObject);
        _currentObject.name = "Game";
        
        NGUITools.AddChild(_currentObject, Resources.Load("Game/HUD-EditorPlayMode") as GameObject);
        NGUITools.AddChild(_currentObject, Resources.Load("Game/ColorManager") as GameObject);
        NGUITools.AddChild(_currentObject, Resources.Load("Game/LevelEditorPlayMode") as GameObject);
        XmlNode levelNode = sbEditorData.Instance.GetCurrentXmlNode();
        sbLevelEditorPlayMode.Instance.LoadFromXml(levelNode);

        sbDrop.Init();
        sbSoundManager.Instance.PlayMusic("world0", true);
    }

    public void LoadSavedTextAsset(string fileName)
    {
		StartCoroutine(StartTextAssetLoading(fileName));
    }
	
	private IEnumerator StartTextAssetLoading (string fileName)
	{
		string filePath = Application.persistentDataPath + "/" + fileName;
		if (File.Exists(filePath))
        {
            WWW www = new WWW("file://" + filePath);
            yield return www;
            if (www.isDone && www.error == null && onTextAssetLoaded != null)
            {
				onTextAssetLoaded(www.text);
			}
        }
		else if (onTextAssetLoaded != null)
		{
            onTextAssetLoaded(string.Empty);
		}
	}

    /// <summary>
    /// actionCreate builds the new screen and receives prefabName, which is a menu name or null for
    /// the other screens. The old root is destroyed only after the fade-out hides it. Unused assets
    /// and garbage are released both before and after the build. isLoading is cleared only after
    /// the fade-in, so no new load can start mid-transition.
    /// </summary>
    private IEnumerator LoadScene(System.Action<string> actionCreate, string prefabName, bool showLoading)
	{
        selectedObject = null;

        CameraFade.Instance.Fade(false, 0.333f);
        while (CameraFade.Instance.isFading) yield return null;

        if (showLoading == true)
		{
			CameraFade.Instance.ShowLoading();
		}
		yield return null;
		if (_currentObject != null)
		{		
			// Drops are cleaned up before their root object is destroyed.
			sbDrop.CleanUp();
			DestroyImmediate(_currentObject);
			_currentObject = null;
		}
		yield return null;
		yield return null;
        Resources.UnloadUnusedAssets();
		yield return null;
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        yield return null;
        yield return null;
		
		actionCreate(prefabName);
		yield return null;
		if (showLoading == true)
		{
			CameraFade.Instance.HideLoading();
		}
		yield return null;
		yield return null;
        Resources.UnloadUnusedAssets();
        yield return null;
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        yield return null;
        yield return null;
        
        CameraFade.Instance.Fade(true, 0.333f);
        while (CameraFade.Instance.isFading) yield return null;

        isLoading = false;
	}
    
    // Update timer
    private void OnTimeUpdate()
    {
        // Counts seconds of play; the InvokeRepeating call in LoadGame runs this once per second.
        ++sbGameData.Instance.statsTimePlayed;
    }
	
	private void Update ()
    {
        // Recharge the droop bank
		if (sbGameData.Instance.dropsInBank < sbGameData.maxDropsInBank && sbGameData.dropRechargeTicks > 0L)
		{
			// This runs only while the bank is below max and the recharge interval is positive,
			// which also keeps the division below from dividing by zero.
			if (DateTime.Now.Ticks - sbGameData.Instance.lastDropRechargeTime >= sbGameData.dropRechargeTicks)
			{
				// Whole intervals elapsed become drops added: with a 100-tick interval and 250
				// ticks since the last recharge, 2 drops are added.
				sbGameData.Instance.UpdateDropBank((int)((DateTime.Now.Ticks - sbGameData.Instance.lastDropRechargeTime) / sbGameData.dropRechargeTicks), true);
			}
		}

        // When Back button is pressed
        if (isLoading == false && Input.GetKeyDown(KeyCode.Escape) == true && selectedObject != null)
		{
            // Back is ignored during loads and while nothing is selected; a receiver without
            // OnBackPressed causes no error.
            selectedObject.SendMessage("OnBackPressed", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnGadgets ()
	{
        GameObject gadgetPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupGadgets") as GameObject);
        gadgetPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
	}

    private void OnInviteFriends()
    {
        GameObject invitePopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupInviteFriends") as GameObject);
        invitePopup.transform.localPosition = new Vector3(0f, 0f, -200f);
    }
    
    public void OnFriendDrop()
    {
        GameObject friendDropListPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupFriendDropList") as GameObject);
        friendDropListPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
    }
    
    /// <summary>
    /// With a valid session, the profile picture is refreshed and an "already logged in" alert is
    /// shown instead of logging in again.
    /// </summary>
    private void OnFacebookLoginClicked()
    {
		if (FacebookCombo.isSessionValid() == false)
        {
			sbFacebookManager.Instance.LoginUser();
		}
		else
		{
			sbFacebookLoginButton facebookLoginButton = FindObjectOfType<sbFacebookLoginButton>();
            facebookLoginButton.GetUsersFacebookProfilePic();
			NativeBridge.ShowAlert(Localization.instance.Get("facebook_already_logged_in_title"), Localization.instance.Get("facebook_already_logged_in"), 
                Localization.instance.Get("menu_ok"), string.Empty, string.Empty, 
				"Camera", "PopupCallback", true, 0, 0);
        }
    }
	
	public void OnPopupExplanationPopup()
	{
        GameObject explanationPopup = NGUITools.AddChild(gameObject, Resources.Load("Popups/PopupFriendDropExplanation") as GameObject);
        explanationPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
	}

	private ImportedLevelOutcome HasImportedLevel ()
	{
        return ImportedLevelOutcome.None;
	}

	/// <summary>
	/// On pause, earlier notifications are cleared, a running level is paused through the HUD, and
	/// new notifications are scheduled. On resume, a content request is sent only while a screen
	/// exists.
	/// </summary>
	private void OnApplicationPause (bool pauseStatus)
    {
		if (pauseStatus == true)
		{
            NativeBridge.ClearNotifications();

            // Pause the game if it cursently running
            if (isLoading == false && sbHUDController.Instance != null && sbHUDController.Instance.isPaused == false)
            {
			    sbHUDController.Instance.OnPauseButtonPressed();
            }

            // Set notifications if the drop bank is low
            if (sbGameData.Instance.dropsInBank < sbGameData.maxDropsInBank / 2)
            {
                // Ticks until the bank is full: the rest of the current interval plus one interval
                // per further missing drop. With interval 10, 4 ticks elapsed, max 10 and 3 in the
                // bank, this gives 6 + 6 × 10 = 66. The check uses integer division, so with max 5
                // it only fires at 0 or 1 drops.
                long ticks = sbGameData.dropRechargeTicks - (DateTime.Now.Ticks - sbGameData.Instance.lastDropRechargeTime) + (sbGameData.maxDropsInBank - sbGameData.Instance.dropsInBank - 1) * sbGameData.dropRechargeTicks;
                NativeBridge.ScheduleNotification(Localization.instance.Get("localNotification_dropBank"), ticks);
            }

            // Notif in 2 days
            NativeBridge.ScheduleNotification(Localization.instance.Get("localNotification_short_term"), 1728000000000L);

            // Notif in 7 days
            NativeBridge.ScheduleNotification(Localization.instance.Get("localNotification_long_term"), 6048000000000L);
        }
        else if (_currentObject != null)
		{
			PlayHavenManager.Instance.ContentRequest("game_resume");
        }
	}

    /// <summary>
    /// Only rewards named "coins" are applied; other rewards are ignored.
    /// </summary>
    private void RewardTriggerHandler(int requestId, PlayHaven.Reward reward)
    {
        if (reward.name == "coins")
        {
            sbGameData.Instance.UpdateCoins(reward.quantity);
        }
    }

    /// <summary>
    /// Store and game service events stay hooked while this object is enabled and are released when
    /// it is disabled.
    /// </summary>
    private void OnEnable ()
    {
        StoreManager.RegisterToEvents();
        GameServiceManager.RegisterToEvents();
    }
	
	private void OnDisable ()
    {
        StoreManager.UnregisterFromEvents();
        GameServiceManager.UnregisterFromEvents();
    }
}
