/*
 * Shows the editor's maps as a scrolling row of buttons, with a create item first, and acts on
 * whichever button is centred. Start builds the buttons, applies the stored scroll offset and
 * centres the current map. Update follows the centred child and keeps the title, _currentIndex and
 * the action buttons in step. The click handlers set the current editor map from _currentIndex,
 * then either load the editor or its play mode, or hand off to the delete confirmation.
 */
using UnityEngine;

public class sbPopupLevelEditor : sbPopup {
    public UICenterOnChild centerOnChild;
    public UIGrid levelGrid;

	public GameObject arrowRight;
	public GameObject arrowLeft;
    
    public UILabel purchaseButtonLabel;
    public UISprite purchaseButton;
    public UISprite editButton;
    public UISprite deleteButton;


    public Color selectButtonEnabledTint;
    public Color selectButtonDisabledTint;

    /// <summary>
    /// Index given to the create item; map buttons use indices from 0 upward, so -99 never matches
    /// a real map.
    /// </summary>
    public const int FAKE_ID_FOR_CREATE_LEVEL_ITEM = -99 ;
    
	private GameObject _centeredObject = null;
    /// <summary>
    /// Index of the centred item; it starts on the create item until Start or Update finds a map.
    /// </summary>
    private int _currentIndex = FAKE_ID_FOR_CREATE_LEVEL_ITEM;
    
	protected override void Start()
	{
		base.Start();

		//set the popup title empty for now; will be filled later
        _title.text = string.Empty ;
        
		//instantiate the child levels
		GameObject levelButtonsPrefab = Resources.Load("Popups/PopupLevelEditorButton") as GameObject;
        // The create item is added first, so it sits at the start of the grid and stays the centre
        // target when no map matches the current index.
        GameObject createButton = NGUITools.AddChild(levelGrid.gameObject, levelButtonsPrefab);
        GameObject levelToCenterOn= createButton; // we will make it point to the current level
        createButton.GetComponent<sbPopupLevelEditorButton>().Load (sbPopupLevelEditor.FAKE_ID_FOR_CREATE_LEVEL_ITEM) ;
        
        for(int i = 0; i < sbEditorData.Instance.GetMapCount() ; i ++)
        {
            GameObject levelButton = NGUITools.AddChild(levelGrid.gameObject, levelButtonsPrefab);
            levelButton.GetComponent<sbPopupLevelEditorButton>().Load (i);

            // The map whose index equals the current map index becomes the centre target.
            if (levelButton.GetComponent<sbPopupLevelEditorButton>().getLevelIndex() == sbEditorData.Instance.GetCurrenMapIndex())
                levelToCenterOn = levelButton;
        }
        
		// reposition the grid and its game objects
		levelGrid.Reposition();

        GameObject gridObject = this.transform.FindChild("Content/Levels").gameObject;
        // Shifts the scroll view along x by the offset stored in editor data.
        gridObject.GetComponent<UIScrollView>().MoveRelative(new Vector3(sbEditorData.Instance.GetLevelSelectionOffset(), 0 ));

		//center grid on current level
        if (levelToCenterOn.GetComponent<sbPopupLevelEditorButton>() != null )
        {
            sbPopupLevelEditorButton buttonScript = levelToCenterOn.GetComponent<sbPopupLevelEditorButton>();
            if (buttonScript.getLevelIndex() == FAKE_ID_FOR_CREATE_LEVEL_ITEM)
                _title.text = Localization.instance.Get("editor_title");
            else
                _title.text = buttonScript.GetLevelName() ;
            
            _centeredObject = levelToCenterOn ;
            _currentIndex = buttonScript.getLevelIndex() ;
        }
        
        RefreshState(_currentIndex) ;
	}


    
	private void Update()
	{
		//make sure that the popup window is selected by main controller (when touched)
		if(this.gameObject.activeSelf && sbMainController.Instance.selectedObject != gameObject) {
			sbMainController.Instance.selectedObject = gameObject;
		}
		
		//update buttons based on content in grid
		if(centerOnChild.centeredObject != null) {
			GameObject centeredLevel = centerOnChild.centeredObject;
			if(centeredLevel.GetComponent<sbPopupLevelEditorButton>() != null) {
				// Title and index change only when the centred child differs from the one already
				// handled, but the action buttons refresh every frame.
				if(centerOnChild.centeredObject != _centeredObject) {
                    sbPopupLevelEditorButton buttonScript = centeredLevel.GetComponent<sbPopupLevelEditorButton>();
                    
                    if (buttonScript.getLevelIndex() == FAKE_ID_FOR_CREATE_LEVEL_ITEM)
                        _title.text = Localization.instance.Get("editor_title");
                    else
                        _title.text = buttonScript.GetLevelName() ;
                    
					_centeredObject = centerOnChild.centeredObject;
                    _currentIndex = buttonScript.getLevelIndex();
				}
                RefreshState(_currentIndex);
			}
		}
	}

    /// <summary>
    /// Chooses the action from _currentIndex: the create item shows create and hides edit and
    /// delete, an untested map shows test, and a tested map shows play; both map cases show edit
    /// and delete.
    /// </summary>
    private void RefreshState(int currentLevelIndex)
    {
        if (_currentIndex == FAKE_ID_FOR_CREATE_LEVEL_ITEM)
        {
            purchaseButtonLabel.text = Localization.instance.Get("editor_create");
            editButton.gameObject.SetActive(false);
            deleteButton.gameObject.SetActive(false);
        }
        else if (!sbEditorData.Instance.HasLevelBeenTestedByIndex(_currentIndex))
        {
            purchaseButtonLabel.text = Localization.instance.Get("editor_test");
            editButton.gameObject.SetActive(true);
            deleteButton.gameObject.SetActive(true);
        }
        else if (sbEditorData.Instance.HasLevelBeenTestedByIndex(_currentIndex))
        {
            purchaseButtonLabel.text = Localization.instance.Get ("editor_play");
            editButton.gameObject.SetActive(true);
            deleteButton.gameObject.SetActive(true);
        }
        
    }
    
    private void OnClickEditableLevel()
    {
        if (_currentIndex == FAKE_ID_FOR_CREATE_LEVEL_ITEM) // means we are trying to create a new level
        {
            // Creating adds an empty map and selects index count minus one, the last map, before
            // opening the editor.
            sbEditorData.Instance.AddNewEditorMap(string.Empty);
            sbEditorData.Instance.SetCurrentLevelIdFromIndex(sbEditorData.Instance.GetMapCount() - 1);
            sbMainController.Instance.LoadLevelEditor();
        }
        else // means we are trying to test it
        {
            // Existing maps, tested or not, open in play mode.
            sbEditorData.Instance.SetCurrentLevelIdFromIndex(_currentIndex);
            sbMainController.Instance.LoadEditorPlayMode();
        }
        // Each action closes the popup after starting the load.
        OnClose() ;
    }
    
    private void OnModifyEditableLevelClicked()
    {
        sbEditorData.Instance.SetCurrentLevelIdFromIndex(_currentIndex);
        sbMainController.Instance.LoadLevelEditor();
        OnClose() ;
    }
    
    private void OnDelete()
    {
        if (_currentIndex != FAKE_ID_FOR_CREATE_LEVEL_ITEM)
        {
            // Stores the map's id, looked up from its index, as the current level before closing
            // and opening the confirmation popup; the create item is skipped.
            sbEditorData.Instance.currentLevelId = sbEditorData.Instance.GetEditorMapIdByIndex(_currentIndex);
            OnClose ();
            sbMainController.Instance.ShowDeleteConfirmationPopup();
        }
    }
    
	private void OnBackPressed() {
		OnClose ();
	}

	private void OnMailSent(string message) {
		Debug.Log (message);
	}
}
