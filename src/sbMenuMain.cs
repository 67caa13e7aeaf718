using UnityEngine;

/// <summary>
/// Main menu page: its buttons lead to the world selection and open the coin store.
/// </summary>
public class sbMenuMain : MonoBehaviour
{
	void Start()
	{
		sbSoundManager.Instance.PlayMusic("menu", true);
	}

	void OnPlay()
	{
		sbMainController.Instance.LoadMenu("MenuWorldSelection", true);
	}

	void OnStore()
	{
		sbMainController.Instance.OpenStorePopup(null);
	}
}
