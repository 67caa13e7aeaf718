// Stand-in for the game services plugin (sign-in and achievements): never signed in; achievement progress is
// kept through the game's Achievement.loadAchievement / saveAchievement delegates:
//   System.Func<string, int> loadAchievement;  System.Action<string, int> saveAchievement
using System;

public static class Achievement
{
	public static Func<string, int> loadAchievement;
	public static Action<string, int> saveAchievement;
}

public static class PlayGameServices
{
	public static bool isSignedIn()
	{
		return false;
	}
}

public static class GameServiceManager
{
	public static event Action<bool> gameServiceAvailableEvent;

	/// <summary>Sets the services up; on a later frame they answer not available (no sign-in here).</summary>
	public static void Init(bool useCloudSave, bool useAchievements, bool useLeaderboards, bool allowSignIn)
	{
		NativeCallbacks.Later(() => gameServiceAvailableEvent?.Invoke(false));
	}

	/// <summary>Adds amount to the achievement's kept progress.</summary>
	public static void UpdateAchievement(string id, int amount)
	{
		Achievement.saveAchievement?.Invoke(id, (Achievement.loadAchievement?.Invoke(id) ?? 0) + amount);
	}

	/// <summary>The plugin's own events are hooked to the phone's services; there are none here.</summary>
	public static void RegisterToEvents()
	{
	}

	public static void UnregisterFromEvents()
	{
	}
}
