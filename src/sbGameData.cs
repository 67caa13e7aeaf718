using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// The player's saved progress and settings, kept in PlayerPrefs and written on each change, and
/// the world and level data read from Resources Xml/worlds.
/// </summary>
public class sbGameData
{
	/// <summary>
	/// One entry per world element of Xml/worlds; the last is the level editor's.
	/// </summary>
	public class WorldInfo
	{
		public XmlNode xmlNode;					// The <world> element; its children are the levels in order
		public int levelsCompleted;				// Levels with at least one token
		public int[] levelTokens;				// Tokens per level (0, 1 or 2)
	}

	public static int[] coinPacks = { 100, 250, 600, 1500 };	// Coins of coinPack1..coinPack4
	public static int maxDropsInBank = 20;
	public static long dropRechargeTicks = 6000000000L;			// One drop each 10 minutes
	public static int[] continuePrices = { 50, 100, 0, 100 };	// Per world; 0 buys "moreDrops" in the store
	public static int scorePerCoin = 1000;
	public static int editorPrice = 500;
	public const int startCoins = 100;
	public const int minimumAge = 13;

	private static sbGameData _instance;

	public static sbGameData Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new sbGameData();
			}
			return _instance;
		}
	}

	public WorldInfo[] worldInfo;
	public int currentWorldId;
	public int currentLevelId;
	public string currentLevelName;
	public int lastLevelCompleted = -1;		// The id attribute of the level completed last, -1 when none

	private float _worldSelectionOffset;
	private float[] _levelSelectionOffsets;

	public bool isFreeVersion
	{
		get { return true; }
	}

	/// <summary>
	/// Reads the worlds and the tokens saved for each level; the other values are read from
	/// PlayerPrefs when asked.
	/// </summary>
	public void LoadData()
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(((TextAsset)Resources.Load("Xml/worlds")).text);
		XmlNodeList worlds = document.DocumentElement.SelectNodes("world");
		worldInfo = new WorldInfo[worlds.Count];
		_levelSelectionOffsets = new float[worlds.Count];
		for (int i = 0; i < worlds.Count; i++)
		{
			WorldInfo world = new WorldInfo();
			world.xmlNode = worlds[i];
			world.levelTokens = new int[world.xmlNode.ChildNodes.Count];
			for (int j = 0; j < world.levelTokens.Length; j++)
			{
				world.levelTokens[j] = PlayerPrefs.GetInt(TokensKey(i, j), 0);
				if (world.levelTokens[j] > 0)
				{
					world.levelsCompleted++;
				}
			}
			worldInfo[i] = world;
		}
	}

	#region Progress
	private static string TokensKey(int worldId, int levelId)
	{
		return "tokens_" + worldId + "_" + levelId;
	}

	public int GetLevelTokens(int worldId, int levelId)
	{
		return worldInfo[worldId].levelTokens[levelId];
	}

	public int GetWorldTokens(int worldId)
	{
		int tokens = 0;
		for (int i = 0; i < worldInfo[worldId].levelTokens.Length; i++)
		{
			tokens += worldInfo[worldId].levelTokens[i];
		}
		return tokens;
	}

	/// <summary>
	/// Keeps the best token count of the level. The world that this makes complete is noted in
	/// worldCompleted for the world selection's animation.
	/// </summary>
	public void SetLevelTokens(int worldId, int levelId, int tokens)
	{
		WorldInfo world = worldInfo[worldId];
		bool wasComplete = IsWorldComplete(worldId);
		if (world.levelTokens[levelId] == 0 && tokens > 0)
		{
			world.levelsCompleted++;
		}
		world.levelTokens[levelId] = Math.Max(world.levelTokens[levelId], tokens);
		PlayerPrefs.SetInt(TokensKey(worldId, levelId), world.levelTokens[levelId]);
		// The level buttons compare it with their unlockedByLevel attribute, which names a level id.
		lastLevelCompleted = int.Parse(world.xmlNode.ChildNodes.Item(levelId).Attributes.GetNamedItem("id").Value);
		if (!wasComplete && IsWorldComplete(worldId))
		{
			worldCompleted = worldId;
		}
	}

	public bool IsWorldComplete(int worldId)
	{
		return worldInfo[worldId].levelsCompleted == worldInfo[worldId].levelTokens.Length;
	}

	/// <summary>
	/// World 0 is always open; any other opens once the world before it is complete.
	/// </summary>
	public bool IsWorldUnlocked(int worldId)
	{
		return worldId == 0 || IsWorldComplete(worldId - 1);
	}

	/// <summary>
	/// The world completed last, -1 once the world selection has shown it.
	/// </summary>
	public int worldCompleted
	{
		get { return PlayerPrefs.GetInt("worldCompleted", -1); }
		private set { PlayerPrefs.SetInt("worldCompleted", value); }
	}

	public void ResetBossNotification()
	{
		worldCompleted = -1;
	}
	#endregion

	#region Coins, drops and gadgets
	public int userCoins
	{
		get { return PlayerPrefs.GetInt("coins", startCoins); }
		private set { PlayerPrefs.SetInt("coins", value); }
	}

	public void UpdateCoins(int delta)
	{
		userCoins += delta;
	}

	public int dropsInBank
	{
		get { return PlayerPrefs.GetInt("dropsInBank", maxDropsInBank); }
		private set { PlayerPrefs.SetInt("dropsInBank", value); }
	}

	/// <summary>
	/// Start of the current recharge period, in ticks.
	/// </summary>
	public long lastDropRechargeTime
	{
		get { return long.Parse(PlayerPrefs.GetString("lastDropRechargeTime", "0")); }
		private set { PlayerPrefs.SetString("lastDropRechargeTime", value.ToString()); }
	}

	/// <summary>
	/// Adds delta drops, never past maxDropsInBank. A full bank starts its recharge clock now; with
	/// updateRechargeTime the clock moves on by the whole periods that have passed, keeping the
	/// part of the current one.
	/// </summary>
	public void UpdateDropBank(int delta, bool updateRechargeTime)
	{
		long now = DateTime.Now.Ticks;
		if (dropsInBank >= maxDropsInBank)
		{
			lastDropRechargeTime = now;
		}
		else if (updateRechargeTime)
		{
			lastDropRechargeTime += (now - lastDropRechargeTime) / dropRechargeTicks * dropRechargeTicks;
		}
		dropsInBank = Math.Max(0, Math.Min(dropsInBank + delta, maxDropsInBank));
	}

	public int GetGadgetCount(sbGadget.Type type)
	{
		return PlayerPrefs.GetInt("gadget_" + type, 0);
	}

	public void UpdateGadgetCount(sbGadget.Type type, int delta)
	{
		PlayerPrefs.SetInt("gadget_" + type, GetGadgetCount(type) + delta);
	}
	#endregion

	#region Settings
	public string language
	{
		get { return PlayerPrefs.GetString("language", "English"); }
		set { PlayerPrefs.SetString("language", value); }
	}

	public bool isSoundMuted
	{
		get { return PlayerPrefs.GetInt("soundMuted", 0) == 1; }
	}

	public void UpdateUsersAge(int age)
	{
		PlayerPrefs.SetInt("age", age);
	}

	public bool isUserOldEnough()
	{
		return PlayerPrefs.GetInt("age", 0) >= minimumAge;
	}

	public bool HasSeenVideo(int videoId)
	{
		return PlayerPrefs.GetInt("videoSeen" + videoId, 0) == 1;
	}

	public void SetVideoAsSeen(int videoId)
	{
		PlayerPrefs.SetInt("videoSeen" + videoId, 1);
	}

	public bool CanShowRateMyApp()
	{
		return PlayerPrefs.GetInt("rateMyAppHidden", 0) == 0;
	}

	public void HideRateMyApp()
	{
		PlayerPrefs.SetInt("rateMyAppHidden", 1);
	}

	public bool isGadgetTutotrialCompleted
	{
		get { return PlayerPrefs.GetInt("gadgetTutorialSeen", 0) == 1; }
	}

	public void HasUserSeenGadgetTutorial(bool hasSeen)
	{
		PlayerPrefs.SetInt("gadgetTutorialSeen", hasSeen ? 1 : 0);
	}

	public bool isEditorUnlocked
	{
		get { return PlayerPrefs.GetInt("editorUnlocked", 0) == 1; }
		set { PlayerPrefs.SetInt("editorUnlocked", value ? 1 : 0); }
	}

	public float GetWorldSelectionOffset()
	{
		return _worldSelectionOffset;
	}

	public void SetWorldSelectionOffset(float offset)
	{
		_worldSelectionOffset = offset;
	}

	public float GetLevelSelectionOffset(int worldId)
	{
		return _levelSelectionOffsets[worldId];
	}

	public void SetLevelSelectionOffset(int worldId, float offset)
	{
		_levelSelectionOffsets[worldId] = offset;
	}
	#endregion

	#region Stats and achievements
	public int statsMonsterBurst
	{
		get { return PlayerPrefs.GetInt("statsMonsterBurst", 0); }
		set { PlayerPrefs.SetInt("statsMonsterBurst", value); }
	}

	public int statsTimePlayed							// Seconds
	{
		get { return PlayerPrefs.GetInt("statsTimePlayed", 0); }
		set { PlayerPrefs.SetInt("statsTimePlayed", value); }
	}

	public int GetAchievementValue(string id)
	{
		return PlayerPrefs.GetInt("achievement_" + id, 0);
	}

	public void SetAchievementValue(string id, int value)
	{
		PlayerPrefs.SetInt("achievement_" + id, value);
	}
	#endregion

	#region Facebook
	public string userFacebookId
	{
		get { return PlayerPrefs.GetString("facebookId", string.Empty); }
	}

	public void UpdateSavedUsersFacebookId(string id)
	{
		PlayerPrefs.SetString("facebookId", id);
	}

	public bool showFacebookFriends
	{
		get { return PlayerPrefs.GetInt("showFacebookFriends", 0) == 1; }
	}

	public void UpdateShowFacebookFriendsValue(bool show)
	{
		PlayerPrefs.SetInt("showFacebookFriends", show ? 1 : 0);
	}

	/// <summary>
	/// The drop friends as the JSON text sbFacebookManager writes.
	/// </summary>
	public string userDropFriends
	{
		get { return PlayerPrefs.GetString("dropFriends", string.Empty); }
	}

	public void UpdateSavedDropFriendData(string data)
	{
		PlayerPrefs.SetString("dropFriends", data);
	}
	#endregion
}
