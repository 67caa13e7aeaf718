/*
 * Builds the level map for the current world: loads the world prefab, applies its saved scroll
 * offset, puts a level button under each child of its Levels anchor, adds the HUD prefabs and,
 * when eligible, the gadget tutorial. While the menu is enabled it listens for the main
 * controller's level-load event, which sets a flag that makes FixedUpdate zoom the map in.
 * OnDisable saves the map offset for this world and resets lastLevelCompleted, and OnDragFinished
 * springs the map back inside its horizontal limits.
 */
using System;
using UnityEngine;


public class sbLevelSelectionMenu : MonoBehaviour
{
	public UIDragScrollView dragPanelContents;
	public UITexture background;
	public Color[] backgroundColor;
	
	private GameObject _sharePopup;
	private GameObject _world;
	private bool _isLevelLoading = false;
	private Vector3 _scaleIncrement = new Vector3(.02f, .02f, 0f);				// The scale increment, applied on the FixedUpdate() method while a level is loading
	private float _scaleLimit = 1.75f;											// When the map has reached this scale limit, the animation stops.
	/// <summary>
	/// Together with mapDelta this sets the allowed x range, from mapOffset - mapDelta to mapOffset
	/// + mapDelta.
	/// </summary>
	private float mapOffset = -130f;									// The level panel position depends on the HUD structure. This is the position relative with the centered HUD
	/// <summary>
	/// The half-width of the dragging limits around the map offset.
	/// If the screen is wider than the tiles, this value is negative.
	/// </summary>
	private float mapDelta = (2100f - Screen.width * 1024f / Screen.height) / 2f;
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start()
	{
		int currentWorldId = sbGameData.Instance.currentWorldId;
		_world = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Worlds/World" + currentWorldId));
		dragPanelContents.scrollView = _world.GetComponent<UIScrollView>();
		dragPanelContents.scrollView.MoveRelative(new Vector3(sbGameData.Instance.GetLevelSelectionOffset(sbGameData.Instance.currentWorldId), 0));
		// Indexed by world id, so the array needs an entry for every world.
		background.color = backgroundColor[currentWorldId];
		
		GameObject buttonPrefab = Resources.Load<GameObject>("Worlds/LevelButton");
		Transform levelAnchor = _world.transform.FindChild("Levels");
		
		for (int i = 0; i < levelAnchor.childCount; i++)
		{
			// Each child of Levels becomes the parent of one button; sbLevelButton reads its level
			// id from that parent's name.
			GameObject o = NGUITools.AddChild(levelAnchor.GetChild(i).gameObject, buttonPrefab);
			o.GetComponent<sbLevelButton>().draggablePanel = dragPanelContents.scrollView;
		}

        if (sbGameData.Instance.isFreeVersion)
        {
            NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Prefabs/DropBank"));
        }
        NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Prefabs/CoinsCounter"));
        NGUITools.AddChild(gameObject, (GameObject)Resources.Load("Prefabs/FriendsDropListButton"));
        transform.FindChild("Vignette").localScale = new Vector3(Screen.width * 1050f / 256f / Screen.height, 10.5f / 2.56f);

        sbSoundManager.Instance.PlayMusic("menu", true);
        CheckForGadgetTutorial();
		sbMainController.Instance.selectedObject = gameObject;
	}
    void OnEnable()
    {
        // Removed again in OnDisable, so only an enabled menu reacts to level loads.
        sbMainController.Instance.onLoadLevel += OnLevelLoad;
    }
	void OnBack()
	{
        dragPanelContents.enabled = false;
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
		sbMainController.Instance.LoadMenu("MenuWorldSelection", true);
	}

    void OnBackPressed()
    {
        OnBack();
    }

    void OnDisable()
    {
		// Clearing lastLevelCompleted means sbLevelButton plays its unlock effect only on the
		// first visit after the unlocking level is completed.
		sbGameData.Instance.lastLevelCompleted = -1;
        sbGameData.Instance.SetLevelSelectionOffset(sbGameData.Instance.currentWorldId, _world.transform.localPosition.x);
        sbMainController.Instance.onLoadLevel -= OnLevelLoad;
    }

	void OnDragFinished()
    {
		Vector3 worldPosition = _world.transform.localPosition;
		// On a 1920x1080 screen mapDelta = (2100 - 1820.4) / 2 ≈ 139.8, so the map springs back
		// when x leaves about -269.8 to 9.8.
		if (worldPosition.x < mapOffset - mapDelta)
		{
			worldPosition.x = mapOffset - mapDelta;
			SpringPanel.Begin(dragPanelContents.scrollView.gameObject, worldPosition, 8f);
		}
		else if (worldPosition.x > mapOffset + mapDelta)
		{
			worldPosition.x = mapOffset + mapDelta;
			SpringPanel.Begin(dragPanelContents.scrollView.gameObject, worldPosition, 8f);
		}
	}

    void CheckForGadgetTutorial()
    {
        if (!sbGameData.Instance.isGadgetTutotrialCompleted)
        {
            // -1 means no cost has been seen yet, so the first gadget's cost seeds the minimum;
            // with no gadgets it stays -1 and no tutorial appears.
            int minCost = -1;
            foreach (System.Collections.Generic.KeyValuePair<sbGadget.Type, sbGadget> kvp in sbGadget.gadgets)
            {
                if (minCost < 0)
                {
                    minCost = kvp.Value.cost;
                }
                if (minCost > kvp.Value.cost)
                {
                    minCost = kvp.Value.cost;
                }
            }
            // Coins must be strictly above the cheapest cost: with costs 300 and 150, 200 coins
            // shows the tutorial but exactly 150 does not.
            if (minCost > 0 && sbGameData.Instance.userCoins > minCost)
            {
                GameObject tutorialGadget = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("Game/TutorialGadget"));
                GameObject textFrame = tutorialGadget.transform.Find("Frame").gameObject;
                GameObject textLabel = textFrame.transform.Find("Text").gameObject;
                textLabel.GetComponent<UILabel>().text = Localization.instance.Get("tuto_gadget_01");
                sbGameData.Instance.HasUserSeenGadgetTutorial(true);
            }
        }
    }

    void OnLevelLoad()
    {
        _isLevelLoading = true;
    }

	void FixedUpdate()
    {
        if (_isLevelLoading)
        {
            // Growth stops once x or y reaches 1.75; from a scale of 1 that takes 38 steps of
            // 0.02, ending at 1.76, about 0.76 s at a 0.02 s fixed step.
            if (_world.transform.localScale.x < _scaleLimit && _world.transform.localScale.y < _scaleLimit)
            {
                Vector3 scale = _world.transform.localScale + _scaleIncrement;

                _world.transform.localScale = scale;
            }
        }
	}
}
