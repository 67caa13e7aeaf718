using UnityEngine;

/// <summary>
/// Main menu page: its buttons lead to the world selection and open the coin store.
/// </summary>
public class sbMenuMain : MonoBehaviour
{
	void Start()
	{
		SingletonMonoBehaviour<sbSoundManager>.Instance.PlayMusic("menu", true);
	}

	void OnPlay()
	{
		SingletonMonoBehaviour<sbMainController>.Instance.LoadMenu("MenuWorldSelection", true);
	}

	void OnStore()
	{
		SingletonMonoBehaviour<sbMainController>.Instance.OpenStorePopup(null);
	}
}
