/*
 * Builds the world carousel: one button per world in the game data, each wired to the shared
 * title, token label and light bulb, then applies the saved scroll offset and adds the HUD
 * prefabs. When a world has just been completed, Start overrides the animator states of that world
 * and the next one and starts a coroutine that replays the complete and unlock transitions while
 * scrolling is off. OnDisable saves the carousel offset that the next Start reapplies, and Update
 * plays a sound each time the centered button changes.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Xml;

public class sbEpisodeSelectionMenu : MonoBehaviour
{
    public static XmlNode worldsNode;

    public UILabel title;
    public UILabel tokens;

    /// <summary>
    /// True while the completion coroutine runs; other code can read it, but only this class sets
    /// it.
    /// </summary>
    public bool isAnimating
    {
        get;
        private set;
    }

    private UICenterOnChild _centerOnChild;
    private GameObject _centeredObject;
    private GameObject _buttonsPanel;
	public UISprite lightBulbSprite;
	
    /// <summary>
    /// Copied from the game data in Start; a negative value means no world has just been completed,
    /// otherwise it is that world's id.
    /// </summary>
    private int _worldCompleted = -1;
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start()
	{
		_buttonsPanel = transform.FindChild("Worlds").gameObject;
		_centerOnChild = _buttonsPanel.GetComponent<UICenterOnChild>();
        _worldCompleted = sbGameData.Instance.worldCompleted;
        if (_worldCompleted >= 0)
        {
            sbGameData.Instance.ResetBossNotification();
        }

        for (int i = 0; i < sbGameData.Instance.worldInfo.Length; i++)
        {
            GameObject buttonPrefab = (GameObject)Resources.Load("Worlds/World" + i + "Button");
            XmlNode worldNode = sbGameData.Instance.worldInfo[i].xmlNode;
            // Add an episode button, depending on the name we take in the 'Worlds' folder
            sbEpisodeButton button = NGUITools.AddChild(_buttonsPanel, buttonPrefab).GetComponent<sbEpisodeButton>();
            button.name = "World" + i;
            button.nameLabel = title;
            button.tokensLabel = tokens;
            button.draggablePanel = _buttonsPanel.GetComponent<UIScrollView>();
            button.worldId = i;
            // D2 pads the id to two digits, so world 3 reads the key "menu_episode03".
            button.worldName = Localization.instance.Get(String.Format("menu_episode{0,2:D2}", i));
            // Each child of the world's XML node counts as one level, and the button doubles this
            // count for the token maximum.
            button.nbOfLevels = worldNode.ChildNodes.Count;
			button.tokenLightBulb = lightBulbSprite;
            button.Refresh();
            // Refresh already shows a completed world as state 2 and the next as unlocked; forcing
            // state 1 here and state 0 on the next world lets the coroutine play the transitions
            // to 2 and 1.
            if (_worldCompleted == i)
            {
                isAnimating = true;
                button.animator.SetInteger("state", 1);
                StartCoroutine("OnCompleteWorld");
            }
            else if (_worldCompleted >= 0 && _worldCompleted + 1 == i)
            {
                button.animator.SetInteger("state", 0);
            }
        }

        // The grid is laid out before the saved offset is applied, so the offset moves the
        // arranged buttons.
        _buttonsPanel.GetComponent<UIGrid>().Reposition();
        _buttonsPanel.GetComponent<UIScrollView>().MoveRelative(new Vector3(sbGameData.Instance.GetWorldSelectionOffset(), 0));

        if (sbGameData.Instance.isFreeVersion)
        {
            NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Prefabs/DropBank"));
        }
        NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Prefabs/CoinsCounter"));
        NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Prefabs/FriendsDropListButton"));
        // x grows with the aspect ratio while y is fixed: on a 1920x1080 screen x = 1920 * 1050 /
        // 256 / 1080 ≈ 7.29 and y ≈ 4.10.
        transform.FindChild("Vignette").localScale = new Vector3(Screen.width * 1050f / 256f / Screen.height, 10.5f / 2.56f);

        sbSoundManager.Instance.PlayMusic("menu", true);
		sbMainController.Instance.selectedObject = gameObject;
	}

    void Update()
    {
        // _centeredObject starts null, so the sound also plays the first time any button is
        // centered.
        if (_centerOnChild.centeredObject != _centeredObject)
        {
            _centeredObject = _centerOnChild.centeredObject;
            NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Caroussel_move"));
        }
    }

    IEnumerator OnCompleteWorld()
    {
        // Runs for up to 5 seconds: center the completed world, wait 1 s, set state 2, wait 1.5 s,
        // then the same for the next world if there is one; scrolling stays off so the carousel
        // cannot move under the animation.
        _buttonsPanel.GetComponent<UIScrollView>().enabled = false;
        yield return null;
        int completedButtonId = _worldCompleted;
        // The child index equals the world id because Start adds the buttons in id order.
        sbEpisodeButton completedWorld = _buttonsPanel.transform.GetChild(completedButtonId).GetComponent<sbEpisodeButton>();
        // The last world has no successor, so unlockedWorld is null and only the completion step
        // plays.
        sbEpisodeButton unlockedWorld = (_worldCompleted < sbGameData.Instance.worldInfo.Length - 1) ? _buttonsPanel.transform.GetChild(completedButtonId + 1).GetComponent<sbEpisodeButton>() : null;
        _buttonsPanel.GetComponent<UICenterOnChild>().CenterOn(completedWorld.transform);
        yield return new WaitForSeconds(1.0f);
        completedWorld.animator.SetInteger("state", 2);
        yield return new WaitForSeconds(1.5f);
        if (unlockedWorld != null)
        {
            _buttonsPanel.GetComponent<UICenterOnChild>().CenterOn(unlockedWorld.transform);
            yield return new WaitForSeconds(1.0f);
            unlockedWorld.animator.SetInteger("state", 1);
            yield return new WaitForSeconds(1.5f);
        }
        // World 0 is excluded, so completing it never brings up the rating prompt.
        if (sbGameData.Instance.CanShowRateMyApp() && _worldCompleted > 0)
        {
            // The GameObject name and method name let the native alert call RateMyAppCallback with
            // the index of the pressed button.
            NativeBridge.ShowAlert(Localization.Localize("rate_title"), Localization.Localize("rate_body"), Localization.Localize("rate_cancel"), Localization.Localize("rate_yes"), Localization.Localize("rate_remind"), name, "RateMyAppCallback", true);
        }
        _buttonsPanel.GetComponent<UIScrollView>().enabled = true;
        isAnimating = false;
        PlayHavenManager.Instance.ContentRequest("game_worldunlock");
    }

    void OnBack()
    {
        // Turning off the scroll view first stops drags from moving the carousel during the menu
        // transition.
        _buttonsPanel.GetComponent<UIScrollView>().enabled = false;
        NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
        sbMainController.Instance.LoadMenu("MenuMain", true);
    }

    void OnBackPressed()
    {
        OnBack();
    }

    void OnDisable()
    {
        // Stores the panel's x so that the next Start can move back to it with MoveRelative.
        sbGameData.Instance.SetWorldSelectionOffset(_buttonsPanel.transform.localPosition.x);
    }

    void RateMyAppCallback(string button)
    {
        // Only "0" and "1" call HideRateMyApp; any other index, such as the remind choice, does
        // nothing here.
        if (button == "0") // Cancel
        {
            sbGameData.Instance.HideRateMyApp();
        }
        else if (button == "1") // Yes
        {
            Application.OpenURL("market://details?id=com.example.platformgame");
            sbGameData.Instance.HideRateMyApp();
        }
    }
}
