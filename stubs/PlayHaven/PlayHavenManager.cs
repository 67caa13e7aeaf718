// Stand-in for the PlayHaven ad service: PlayHavenManager (a component of Resources Prefabs/PlayHaven) logs each
// placement asked for and gives no reward.
using System;
using UnityEngine;

namespace PlayHaven
{
	public class Reward
	{
		public string name;
		public int quantity;
	}
}

public class PlayHavenManager : MonoBehaviour
{
	static PlayHavenManager _instance;

	public event Action<int, PlayHaven.Reward> OnRewardGiven;

	public static PlayHavenManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (PlayHavenManager)FindObjectOfType(typeof(PlayHavenManager));
			}
			return _instance;
		}
	}

	public void ContentRequest(string placement)
	{
		Console.WriteLine("PlayHaven: placement " + placement);
	}
}
