/*
 * Exercises the social features where login and invites fail for lack of a connection: the
 * Facebook button, invites, the Google button and the friend drop list. Alerts are read from
 * NativeBridge.openAlert and answered with Play.Answer, and expected texts come from Localization
 * rather than fixed wording. Saved helpers go in as JSON built by F, and Relaunch restarts the
 * game to check what is kept across launches.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	const string Menu = "Camera/MenuMain(Clone)/";
	const string Drop = "FriendsDropListButton(Clone)/";

	static string L(string key)
	{
		return Localization.instance.Get(key);
	}

	/// <summary>
	/// The number on the drop list button's notification badge.
	/// </summary>
	static string Count()
	{
		return Play.Find(Drop + "Notification/Count").GetComponent<UILabel>().text;
	}

	// Main menu, five levels of world 1 done, a bank with room, then the world selection (its rate prompt declined).
	static void ToWorlds(string friends)
	{
		Play.ToMainMenu();
		for (int i = 0; i < 5; i++)
		{
			sbGameData.Instance.SetLevelTokens(1, i, 1);
		}
		sbGameData.Instance.UpdateDropBank(-10, false);
		// With null, no helpers are stored by the test, and the tests that pass null see two
		// helpers, fakeZeeID and fakeSoniaID.
		if (friends != null)
		{
			sbGameData.Instance.UpdateSavedDropFriendData(friends);
		}
		Relaunch();
		Play.Run(5);
		Play.Answer("0");
	}

	static void Relaunch()
	{
		// Launch rereads saved data; ten seconds of frames get it through start-up before Play
		// opens the world selection.
		Play.Launch();
		Play.Run(10);
		Play.Tap(Menu + "Play");
	}

	// A saved helper, helped the given hours ago.
	static string F(string id, double hoursAgo, int asHelper, string name = null)
	{
		// The text is joined as is, so a name holding a quote must arrive already escaped for
		// JSON. timeOfHelp uses DateTime's default text for the current culture; F("x", 23, 0)
		// puts the help one hour short of a day ago.
		return "{\"id\": \"" + id + "\", \"name\": \"" + (name ?? id) + "\", \"profilePicURL\": \"\", \"timesHelped\": \"0\", \"timesAsHelper\": \"" + asHelper
			+ "\", \"timeOfHelp\": \"" + DateTime.Now.AddHours(-hoursAgo) + "\", \"lastInviteTime\": \"" + default(DateTime) + "\"}";
	}

	[Fact]
	public void FacebookLoginAnswersNoConnection()
	{
		Play.ToMainMenu();
		GameObject button = Play.Find(Menu + "Facebook/Button");
		Assert.Equal("fbLoggedOut", button.GetComponent<UI2DSprite>().sprite2D.name);
		// Loading shows at once and is gone a second later, replaced by the no-connection alert;
		// showFacebookFriends stays false.
		UICamera.Tap(button);
		Assert.True(Play.Find(Menu + "Facebook/Loading").activeSelf);
		Play.Run(1);
		Assert.Null(GameObject.Find(Menu + "Facebook/Loading"));
		Assert.Equal(L("login_failed_title"), NativeBridge.openAlert.title);
		Assert.Equal(L("facebook_no_connection"), NativeBridge.openAlert.message);
		Assert.False(sbGameData.Instance.showFacebookFriends);
	}

	[Fact]
	public void GoogleTapSetsServicesUpAgain()
	{
		Play.ToMainMenu();
		GameObject button = Play.Find(Menu + "GooglePlus/Button");
		// The services' answer refreshes the button from the age now saved.
		sbGameData.Instance.UpdateUsersAge(12);
		Play.Tap(Menu + "GooglePlus/Button");
		Assert.False(button.activeSelf);
	}

	[Fact]
	public void InviteAsksFirst()
	{
		Play.ToMainMenu();
		Play.Tap(Menu + "Facebook/Support/InviteFriends");
		Play.Tap("PopupInviteFriends(Clone)/Buttons/Send");
		Assert.Equal(L("friends_add_friends_confirmation_question"), NativeBridge.openAlert.message);
		// "1" accepts the confirmation; the send then fails, yet showFacebookFriends is set, and
		// "0" closes that failure alert.
		Play.Answer("1");
		Assert.Equal(L("dialog_failed_title"), NativeBridge.openAlert.title);
		Assert.Equal(L("facebook_no_connection"), NativeBridge.openAlert.message);
		Assert.True(sbGameData.Instance.showFacebookFriends);
		Play.Answer("0");
		Play.Tap(Menu + "Facebook/Support/InviteFriends");
		Play.Tap("PopupInviteFriends(Clone)/Buttons/Send");
		// Declining the confirmation gives the could-not-add message instead.
		Play.Answer("0");
		Assert.Equal(L("friends_could_not_add_friends_message"), NativeBridge.openAlert.message);
	}

	[Fact]
	public void FriendDropsFromTheList()
	{
		Play.ToMainMenu();
		Play.Tap(Menu + "Play");
		Assert.Null(GameObject.Find(Drop + "Button"));
		ToWorlds(null);
		Assert.Equal("2", Count());
		Play.Tap(Drop + "Button");
		int drops = sbGameData.Instance.dropsInBank;
		Play.Tap("PopupFriendDropList(Clone)/Buttons/Ask");
		// Asking a helper adds 5 drops and lowers the badge from 2 to 1.
		Assert.Equal(drops + 5, sbGameData.Instance.dropsInBank);
		Assert.Equal("1", Count());
		Play.Tap("PopupFriendDropList(Clone)/Buttons/Help");
		Play.Find("PopupFriendDropExplanation(Clone)/Content/Text");
	}

	[Fact]
	public void HelperWaits24Hours()
	{
		// Zee helped 23 hours ago and waits one more hour; Sonia helped 25 hours ago with 3 helps,
		// so only she can be asked and the badge shows 1.
		ToWorlds("{\"data\": [" + F("fakeZeeID", 23, 0) + "," + F("fakeSoniaID", 25, 3) + "]}");
		Assert.Equal("1", Count());
		Play.Tap(Drop + "Button");
		Assert.Equal("fakeZeeID: back in 1 h", Play.Find("PopupFriendDropList(Clone)/Content/Helper0").GetComponent<UILabel>().text);
		Play.Tap("PopupFriendDropList(Clone)/Buttons/Ask");
		Assert.Equal("0", Count());
		Assert.Null(GameObject.Find("PopupFriendDropList(Clone)/Buttons/Ask"));
		// Asking Sonia raises her helps from 3 to 4 and leaves nobody to ask, so the badge shows 0
		// and Ask is gone.
		Assert.Contains("\"timesAsHelper\": \"4\"", sbGameData.Instance.userDropFriends);
	}

	[Fact]
	public void HelpersKeptOnceAcrossLaunches()
	{
		ToWorlds(null);
		Play.Tap(Drop + "Button");
		Play.Tap("PopupFriendDropList(Clone)/Buttons/Ask");
		Relaunch();
		// Two relaunches must not copy the helpers; each id appears once, one helper keeps its
		// single help, and the badge is back at 1.
		Relaunch();
		string saved = sbGameData.Instance.userDropFriends;
		Assert.Single(Regex.Matches(saved, "fakeZeeID\""));
		Assert.Single(Regex.Matches(saved, "fakeSoniaID\""));
		Assert.Contains("\"timesAsHelper\": \"1\"", saved);
		Assert.Equal("1", Count());
	}

	[Fact]
	public void HelperNameWithAQuoteKeptAcrossLaunches()
	{
		// The C# text gives the name Zee \"Z\", an escaped JSON quote, which the saved data must
		// keep escaped after the relaunch.
		ToWorlds("{\"data\": [" + F("fakeZeeID", 25, 0, "Zee \\\"Z\\\"") + "]}");
		Relaunch();
		Assert.Equal("2", Count());
		Assert.Contains("\"name\": \"Zee \\\"Z\\\"\"", sbGameData.Instance.userDropFriends);
	}
}
