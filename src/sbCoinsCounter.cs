using UnityEngine;

/// <summary>
/// Shows the player's coins.
/// </summary>
public class sbCoinsCounter : MonoBehaviour
{
	public UILabel label;

	void Update()
	{
		label.text = sbGameData.Instance.userCoins.ToString("N0");
	}
}
