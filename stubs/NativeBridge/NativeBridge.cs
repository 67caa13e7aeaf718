// Stand-in for the phone (NativeBridge): alerts, local notifications, audio focus and the phone's music events,
// printed to the console; the host or a test answers the open alert with NativeBridge.Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeBridge
{
	public class Alert
	{
		public string title;
		public string message;
		public string[] buttons;    // by index: the answer "1" is buttons[1]
		public string objectName;   // the object that gets the answer...
		public string callback;     // ...through this message

		public override string ToString()
		{
			List<string> choices = new List<string>();
			for (int i = 0; i < buttons.Length; i++)
			{
				if (!string.IsNullOrEmpty(buttons[i]))
				{
					choices.Add(i + ": " + buttons[i]);
				}
			}
			return title + (string.IsNullOrEmpty(message) ? "" : " - " + message) + " [" + string.Join(", ", choices) + "]";
		}
	}

	public static Alert openAlert;

	/// <summary>Scheduled notifications, as "text|ticks".</summary>
	public static List<string> notifications = new List<string>();

	public static string musicObjectName;    // where the device's music events (pause / resume / loss) go
	public static string musicCallback;
	public static bool audioFocus;
	static bool _deviceMusicPlaying;

	public static void ShowAlert(string title, string message, string button0, string button1, string button2,
		string objectName, string callback, bool cancelable = true, int inputType = 0, int maxLength = 0)
	{
		openAlert = new Alert
		{
			title = title, message = message, buttons = new[] { button0, button1, button2 },
			objectName = objectName, callback = callback
		};
		Console.WriteLine("Alert: " + openAlert + (inputType != 0 ? " (type an answer)" : ""));
	}

	/// <summary>Closes the open alert and sends its callback the answer: a button index, or the typed text.</summary>
	public static void Answer(string text)
	{
		Alert alert = openAlert;
		openAlert = null;
		Send(alert.objectName, alert.callback, text);
	}

	static void Send(string objectName, string callback, string text)
	{
		GameObject receiver = string.IsNullOrEmpty(objectName) ? null : GameObject.Find(objectName);
		if (receiver != null && !string.IsNullOrEmpty(callback))
		{
			receiver.SendMessage(callback, text, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void ScheduleNotification(string text, long ticks)
	{
		notifications.Add(text + "|" + ticks);
		Console.WriteLine("Notification in " + TimeSpan.FromTicks(ticks) + ": " + text);
	}

	public static void ClearNotifications()
	{
		notifications.Clear();
	}

	public static void RegisterDeviceMusicEventCallback(string objectName, string callback)
	{
		musicObjectName = objectName;
		musicCallback = callback;
	}

	public static void SetAudioFocus(bool hasFocus)
	{
		audioFocus = hasFocus;
	}

	public static bool IsDeviceMusicPlaying()
	{
		return _deviceMusicPlaying;
	}

	/// <summary>The phone's music player sends an event ("pause": its music starts, so the game's pauses;
	/// "resume": its music stops; "loss"): IsDeviceMusicPlaying follows it, the registered callback gets it.</summary>
	public static void SendDeviceMusicEvent(string message)
	{
		if (message == "pause" || message == "resume")
		{
			_deviceMusicPlaying = message == "pause";
		}
		Send(musicObjectName, musicCallback, message);
	}
}
