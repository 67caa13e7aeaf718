// Stand-in for Prime31's Facebook plugin (FacebookCombo, Facebook, FacebookManager, Prime31.*): this phone has no
// session; login, dialogs and graph requests answer "no connection" (error code -1009) on a later frame.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public class P31Error
	{
		public int code;
		public string message;
	}

	public static class Json
	{
		public static bool useSimpleJson;
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(System.Text.Json.JsonSerializer.Serialize(obj));
		}
	}
}

public enum FacebookSessionDefaultAudience { OnlyMe, Friends, Everyone }

public static class FacebookManager
{
	/// <summary>
	/// Of these events, this stub raises only the login, dialog and reauthorization failures; the
	/// session-opened, graph-request and share-dialog events never fire, whereas the plugin raises
	/// them as the phone reports.
	/// </summary>
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<P31Error> dialogFailedEvent;
	public static event Action<P31Error> graphRequestFailedEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;
	public static event Action<P31Error> shareDialogFailedEvent;

	internal const string noConnection = "The Internet connection appears to be offline.";

	internal static void LoginFailed()
	{
		NativeCallbacks.Later(() => loginFailedEvent?.Invoke(NoConnection()));
	}

	internal static void DialogFailed()
	{
		NativeCallbacks.Later(() => dialogFailedEvent?.Invoke(NoConnection()));
	}

	internal static void ReauthorizationFailed()
	{
		NativeCallbacks.Later(() => reauthorizationFailedEvent?.Invoke(NoConnection()));
	}

	static P31Error NoConnection()
	{
		return new P31Error { code = -1009, message = noConnection };
	}
}

public static class FacebookCombo
{
	public static void init()
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>();
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		FacebookManager.LoginFailed();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		FacebookManager.ReauthorizationFailed();
	}

	public static void logout()
	{
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		FacebookManager.DialogFailed();
	}
}

/// <summary>Graph API calls: each completion handler gets the no-connection error and no result.</summary>
public class Facebook
{
	static Facebook _instance;

	public static Facebook instance
	{
		get { return _instance ?? (_instance = new Facebook()); }
	}

	public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	public void post(string path, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	/// <summary>
	/// The handler gets null on a later frame with no error, whereas the plugin hands over the
	/// downloaded picture.
	/// </summary>
	public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
	{
		NativeCallbacks.Later(() => completionHandler(null));
	}

	static void Fail(Action<string, object> completionHandler)
	{
		NativeCallbacks.Later(() => completionHandler(FacebookManager.noConnection, null));
	}
}
