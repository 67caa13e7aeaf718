using UnityEngine;

/// <summary>
/// Drop bank label: the drops in the bank against its maximum.
/// </summary>
public class sbDropBank : MonoBehaviour
{
	public UILabel label;

	void Update()
	{
		label.text = sbGameData.Instance.dropsInBank + "/" + sbGameData.maxDropsInBank;
	}
}
