using UnityEngine;


/// <summary>
/// sbEpisodeButton is the button of the menu episode which leads to a specific world.
/// </summary>
public class sbEpisodeButton : MonoBehaviour
{
    /// <summary>
    /// At distance d in screen units the alpha is 1 - 2.5e-05 * (1024 d)^2, so d = 0.1 gives about
    /// 0.74 and d = 0.2 about 0.58; it stays above zero across the ±0.5 band checked in Update.
    /// </summary>
    protected const float kCoverageConstant = 2.5e-05f;       // Attenuation of the labels opacity with the horizontal distance of the button from the center of the screen
	
	public Animator animator;							// Animator for the episode button
	public UIScrollView draggablePanel;					// UI panel to scroll horizontaly throught the episodes
	public UILabel nameLabel;							// A label to be changed depending on the selected world
	public UILabel tokensLabel;							// A label showing the ratio of tokens taken from the maximum obtainable in the selected world
	public UISprite lightBulb;
	public UISprite tokenLightBulb;						// The sprite shown beside the tokens label
	
	public int worldId;									// The ID of the world : 0 for the tutorial and then orderly from 1 to 6 for the classical playing worlds
	public int nbOfLevels;								// The number of single levels within the world
	public string worldName;                            // The name of the world

    protected bool _isUnlocked;							// Flag set to true if the world has been unlocked (see 'Refresh' method to see when unlocking is considered true)
    private bool _isLaunchingWorld;						// Flag saying that a specific world has been chosen with a previous tap on its button (this is only useful for the animation of the button)
    /// <summary>
    /// -2 is outside the ±0.5 band where labels are updated, so it acts as a "never seen" marker
    /// that forces the next Update to refresh.
    /// </summary>
    protected float _previousPosition = -2f;			// A variable storing the previous position (x component) of the episode. If this position does not change since last update, we consider that the button does not move and thus does not update the GUI labels
	
	private Vector3 _scaleIncrement = new Vector3(0.05f, 0.05f, 0f);	// The scale increment, applied on the FixedUpdate() method while the player is launching a world (see 'OnClick()' to understand how this value is used)
	private float _scaleLimit = 1.75f;                                  // When the button has reached this scale limit, the animation stops.
	
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    virtual protected void Start()
    {
        animator.SetTrigger("init");
    }
	
    /// <summary>
    /// Update the unlock status of the world this button represents, since creation or last use of the world
    /// </summary>
    virtual public void Refresh()
    {
		// Refresh must run after worldId is assigned, since both the lock flag and the animator
		// state come from it.
		_isUnlocked = sbGameData.Instance.IsWorldUnlocked(worldId);
        // Set the previous position to an impossible value, so as to force the update the GUI labels at next Update()
        _previousPosition = -2f;
		
		if (_isUnlocked)
		{
			// If the world has already been completed, we use the completed animation (illuminated bulb symbol ON, full image)
			if (sbGameData.Instance.IsWorldComplete(worldId))
				animator.SetInteger("state", 2);
			// If the world is just unlocked, we use the animation for the unlocked state (illuminated bulb symbol OFF, image in color)
			else
				animator.SetInteger("state", 1);
		}
		else
			// If the world is not unlocked, we use the animation for the locked state (illuminated bulb symbol OFF, black & white image)
			animator.SetInteger("state", 0);
    }
	
    /// <summary>
    /// If the world is unlocked, we can go for the selected world. Otherwise the button has no effect
    /// </summary>
    virtual public void OnClick()
    {
        // Taps during a load are ignored entirely, with no sound, so a second tap cannot start a
        // second load.
        if (!sbMainController.Instance.isLoading)
		{
	        if (_isUnlocked)
	        {
	            NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
	
	            sbGameData.Instance.currentWorldId = worldId;
	            // World 0 skips the level map and starts its first level directly; other worlds
	            // open the level selection menu.
	            if (worldId > 0)
	            {
	                // Load the selected world menu via a basic animation of the button (a bubble showing up on screen)
	                _isLaunchingWorld = true;
					// _isLaunchingWorld is set before the load so FixedUpdate grows the button
					// while the next menu comes in.
					sbMainController.Instance.LoadMenu("MenuLevelSelection", true);
	            }
	            else
	            {
	                sbGameData.Instance.currentLevelId = 0;
	                // The level name is a string because other levels take theirs from the level
	                // XML "id" attribute.
	                sbGameData.Instance.currentLevelName = "1";
	                sbMainController.Instance.LoadLevel();
					// The tracking event is sent after LoadLevel, once the current level fields
					// have been set.
					sbTracking.SendLevelStartEvent();
	            }
	        }
	        else
	        {
	            NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
	        }
		}
    }
	
    /// <summary>
    /// Just calls 'Drag()' method of the draggable panel, just to keep on draggin' the episode panel
    /// </summary>
	private void OnDrag(Vector2 delta)
	{
		draggablePanel.Drag();
	}
	
    /// <summary>
    /// Same thing as the 'OnDrag()', just reacting to a different event
    /// </summary>
    /// <param name="isDown"></param>
	private void OnPress(bool isDown)
	{
        draggablePanel.Press(isDown);
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    virtual protected void Update()
    {
        // If the button has moved since the last update, the GUI labels are updated
        if (transform.position.x != _previousPosition)
        {
            // If the center of the button lies within the screen, we can update a bunch of GUI properties
            if (transform.position.x > -.5f && transform.position.x < .5f)
            {
                nameLabel.text = worldName;
                // Each level gives at most two tokens, so with 10 levels the label reads for
                // example "7/20".
                tokensLabel.text = sbGameData.Instance.GetWorldTokens(worldId) + "/" + (2 * nbOfLevels);
                // For a locked world the ratio is hidden but the name and bulb still show.
                tokensLabel.gameObject.SetActive(sbGameData.Instance.IsWorldUnlocked(worldId));
                tokenLightBulb.gameObject.SetActive(true);

                // Set the opacity of the texts, regarding the position of the center of the button
                float currentX = 1024f * transform.position.x;
                nameLabel.alpha = 1f - kCoverageConstant * currentX * currentX;
                tokensLabel.alpha = 1f - kCoverageConstant * currentX * currentX;
                _previousPosition = transform.position.x;
            }
        }
    }

    /// <summary>
    /// This is the animation of the button in the "OnClick()" event (when the player clicks on a world button).
    /// While the limit scale is not reached, the button is scaled up.
    /// </summary>
    void FixedUpdate()
	{
		if (_isLaunchingWorld)
		{
			// Scaling stops as soon as either axis reaches 1.75; from scale 1 that takes 15 fixed
			// steps of 0.05.
			if (transform.localScale.x < _scaleLimit && transform.localScale.y < _scaleLimit)
			{
				Vector3 newScale = transform.localScale + _scaleIncrement;

				transform.localScale = newScale;
			}
		}
	}
}
