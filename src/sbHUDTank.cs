using UnityEngine;

/// <summary>
/// The ammo tank of the HUD: its label counts to the level's ammo.
/// </summary>
public class sbHUDTank : SingletonMonoBehaviour<sbHUDTank>
{
	public UILabel ammoLabel;

	private int _shownAmmo;

	private void Start()
	{
		UpdateAmmo(0f);
	}

	public void UpdateAmmo(float seconds)
	{
		GetComponent<sbLabelUpdater>().Set(ammoLabel, _shownAmmo, sbLevel.Instance.ammo, seconds, "N0");
		_shownAmmo = sbLevel.Instance.ammo;
	}
}
