using UnityEngine;

/// <summary>
/// sbEpisodeButtonLevelEditor is the Level Editor button which leads to it.
/// </summary>
public class sbEpisodeButtonLevelEditor : sbEpisodeButton
{
    /// <summary>
    /// The parent of this label is the whole price block, which is shown or hidden as a unit.
    /// </summary>
    public UILabel           purchaseLabel;
    public SpriteRenderer    backGround;

	
    /// <summary>
    /// The level editor button always uses the animation of the locked state
    /// </summary>
    public override void Refresh()
    {
        // The base class unlock logic is skipped because the editor is gated by a coin purchase,
        // not by world progress.
        animator.SetInteger("state", 0);
    }
	
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    override protected void Start()
    {
        base.Start();
        // When the editor is already unlocked the price block keeps its prefab state and the
        // background its prefab colour.
        if (!sbGameData.Instance.isEditorUnlocked)
        {
            // Set the price
            purchaseLabel.text = sbGameData.editorPrice.ToString("N0");
            sbTools.AddCoinsIcon(purchaseLabel, UIWidget.Pivot.Center);
            purchaseLabel.gameObject.transform.parent.gameObject.SetActive(true);
            backGround.color = Color.gray;
        }
    }

    /// <summary>
    /// If the editor is unlocked, we open the level editor popup. Otherwise the button has no effect
    /// </summary>
    override public void OnClick()
    {
        if (!sbMainController.Instance.isLoading)
        {
            if (sbGameData.Instance.isEditorUnlocked)
            {
                sbMainController.Instance.ShowLevelEditorPopup();
            }
            else
            {
                NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
            }
        }
    }

    public void OnPurchase()
    {
        // Buying needs at least editorPrice coins; an exact balance is enough and leaves zero.
        if (sbGameData.Instance.userCoins < sbGameData.editorPrice)
        {
            // Not enough coins
            sbMainController.Instance.OpenStorePopup(null);
        }
        else
        {
            // Reduce coins and unlock the button
            sbGameData.Instance.UpdateCoins(-sbGameData.editorPrice);
            // The flag is set only after the coins are taken, and OnClick reads it from then on.
            sbGameData.Instance.isEditorUnlocked = true;
            purchaseLabel.gameObject.transform.parent.gameObject.SetActive(false);
            backGround.color = Color.white;
        }
    }
	
    /// <summary>
    /// Update this instance.
    /// </summary>
    override protected void Update()
    {
        // If the button has moved since the last update, the GUI labels are updated
        if (transform.position.x != _previousPosition)
        {
            // If the center of the button lies within the screen, we can update a bunch of GUI properties
            if (transform.position.x > -.5f && transform.position.x < .5f)
            {
                nameLabel.text = Localization.instance.Get("editor_title");
                // The shared tokens label is blanked, since this button has no token count while
                // it is centred.
                tokensLabel.text = string.Empty;
                tokenLightBulb.gameObject.SetActive(false);

                // Set the opacity of the texts, regarding the position of the center of the button
                float currentX = 1024f * transform.position.x;
                nameLabel.alpha = 1f - kCoverageConstant * currentX * currentX;
                tokensLabel.alpha = 1f - kCoverageConstant * currentX * currentX;
                _previousPosition = transform.position.x;
            }
        }
    }
}
