/*
 * Posts a text message to the Facebook feed through the SDK's FB API. OnEnable starts SDK
 * initialisation and reports app activation once it completes. Share keeps the message in a field
 * so that PostFeed can read it, either at once when a session exists or later from the login
 * callback.
 */
using UnityEngine;
using Facebook;

public class FacebookManager : MonoBehaviour {

    private string message;
    public string pictureUrl = string.Empty;
    public string shareUrl = string.Empty;
    public string appName = string.Empty;
    public string caption = "Install NOW!";

	// Use this for initialization
	public void OnEnable () {
        FB.Init(OnInitComplete);
	}

    private void OnInitComplete() {
        FB.ActivateApp();
    }

    public void Share(string message) {
        this.message = message;
        if (!FB.IsLoggedIn) {
            FacebookDelegate callback = this.LoginCallback;
            FB.Login(string.Empty, callback);
        } else {
            this.PostFeed();
        }
    }

    /// <summary>
    /// If login did not produce a session, nothing is posted, and the next Share call overwrites
    /// the stored message.
    /// </summary>
    private void LoginCallback(FBResult result) {
        if (FB.IsLoggedIn) {
            this.PostFeed();
        }
    }

    private void PostFeed() {

        string picture = this.pictureUrl;
        FB.Feed(string.Empty, this.shareUrl, this.appName, this.caption, this.message, picture, string.Empty,  string.Empty, string.Empty, string.Empty, null, null);    

    }
}
