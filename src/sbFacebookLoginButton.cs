/*
 * Shows the Facebook login state as a button sprite and, once logged in, the user's profile
 * picture. Start registers the instance with sbFacebookManager, then either runs the picture
 * lookup or hides every part for users who fail the age check. The lookup takes one of four paths:
 * no valid session shows the logged-out sprite, a missing user id sends a graph request for it, a
 * cached image is loaded from the device, or a download starts whose callback caches and shows the
 * image. Login events show or hide the spinner that FixedUpdate rotates, and both success and
 * failure rerun the lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class sbFacebookLoginButton : MonoBehaviour
{
    public GameObject loadingCircle;
    public GameObject facebookButton;
    public GameObject supportStructure;
    public GameObject backgroundStructure;

    public UITexture userProfilePic;

    /// <summary>
    /// Index 0 is the logged-out sprite and index 1 the logged-in sprite, so the list needs at
    /// least two entries.
    /// </summary>
    public List<Sprite> fbButtonStates;
    
    /// <summary>
    /// Set when the spinner is shown and cleared when it is hidden; FixedUpdate rotates the spinner
    /// only while it is set.
    /// </summary>
    private bool _isLoggingIn = false;
    
    void Start()
    {
        sbFacebookManager.Instance.FacebookLoginButton = this;
        if (sbGameData.Instance.isUserOldEnough())
        {
            GetUsersFacebookProfilePic();
        }
        else
        {
            facebookButton.SetActive(false);
            supportStructure.SetActive(false);
            backgroundStructure.SetActive(false);
            loadingCircle.SetActive(false);
            userProfilePic.gameObject.SetActive(false);
        }
    }
    
    public void GetUsersFacebookProfilePic()
    {
        //if FB is logged in and the user has an ID go get their profile picture to show on button
        Debug.Log("GetUsersFacebookProfilePic: A");
        if (FacebookCombo.isSessionValid())
        {
            Debug.Log("GetUsersFacebookProfilePic: B");
            // An empty id means it has not been fetched yet; that branch neither shows the spinner
            // nor changes the sprite.
            if (sbGameData.Instance.userFacebookId.CompareTo(String.Empty) != 0)
            {
                Debug.Log("GetUsersFacebookProfilePic: C");
                if (!sbFacebookManager.Instance.doesFriendHaveSavedImage(sbGameData.Instance.userFacebookId))
                {
                    Debug.Log("GetUsersFacebookProfilePic: D");
                    // The spinner stays up until completionTexture hides it.
                    Facebook.instance.fetchProfileImageForUserId(sbGameData.Instance.userFacebookId, completionTexture);
                    RefreshLoadingCircle();
                }
                else
                {
                    Debug.Log("GetUsersFacebookProfilePic: E");
                    //we have the file, load it from the user's phone
                    userProfilePic.mainTexture = sbFacebookManager.Instance.GetSavedFacebookImageFromDevice(sbGameData.Instance.userFacebookId);
                    RemoveLoadingCircle();
                    RefreshButtonVisual(true);
                }
            }
            else
            {
                Debug.Log("GetUsersFacebookProfilePic: F");
                //we don't have their ID retrieved yet, go fetch it
                Facebook.instance.graphRequest("me?fields=id", HTTPVerb.GET, sbFacebookManager.Instance.complitionHandlerForUserId);
            }
        }
        else
        {
            Debug.Log("GetUsersFacebookProfilePic: G");
            RefreshButtonVisual(false);
        }
    }

    public void RefreshButtonVisual(bool value)
    {
        UI2DSprite buttonsBackground = facebookButton.GetComponent<UI2DSprite>();
        if (value)
        {
            buttonsBackground.sprite2D = fbButtonStates[1];
        }
        else
        {
            buttonsBackground.sprite2D = fbButtonStates[0];
        }
    }

    //callback even that triggers when we fetch the users profile texture
    public void completionTexture(Texture2D tex)
    {
        Debug.Log("completionTexture");
        userProfilePic.mainTexture = tex;

        //save the tex
        sbFacebookManager.Instance.SaveFacebookImageToDevice(tex, sbGameData.Instance.userFacebookId);
        RefreshButtonVisual(true);

        //close the loading icon
        RemoveLoadingCircle();
    }

    #region Login logic
    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled button ignores login events.
        sbFacebookManager.preLoginRequest += RefreshLoadingCircle;
        FacebookManager.sessionOpenedEvent += RefreshFacebookLoginButtonWithSuccess;
        FacebookManager.loginFailedEvent += RefreshFacebookLoginButton;
    }

    void OnDisable()
    {
        sbFacebookManager.preLoginRequest -= RefreshLoadingCircle;
        FacebookManager.sessionOpenedEvent -= RefreshFacebookLoginButtonWithSuccess;
        FacebookManager.loginFailedEvent -= RefreshFacebookLoginButton;
    }

    public void RefreshLoadingCircle()
    {
        loadingCircle.SetActive(true);
        _isLoggingIn = true;
    }

    public void RemoveLoadingCircle()
    {
        loadingCircle.SetActive(false);
        _isLoggingIn = false;
    }

    public void RefreshFacebookLoginButtonWithSuccess()
    {
        loadingCircle.SetActive(false);
        _isLoggingIn = false;
        GetUsersFacebookProfilePic();
    }

    public void RefreshFacebookLoginButton(P31Error error)
    {
        loadingCircle.SetActive(false);
        _isLoggingIn = false;
        // A failed login runs the same lookup as a success; with no valid session it ends on the
        // logged-out sprite.
        GetUsersFacebookProfilePic();
    }

    void FixedUpdate()
    {
        if (_isLoggingIn)
        {
            Quaternion loadingCircleRotation = loadingCircle.transform.rotation;
            // Each step turns the spinner a Time.deltaTime fraction of the way toward a target 90
            // degrees further clockwise; with a 0.02 s fixed step that is about 1.8 degrees per
            // step, or roughly 90 degrees per second.
            loadingCircleRotation *= Quaternion.Euler(0f, 0f, -90f);
            loadingCircle.transform.rotation = Quaternion.Slerp(loadingCircle.transform.rotation, loadingCircleRotation, Time.deltaTime);
        }
    }
    #endregion
}
