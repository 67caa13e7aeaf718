/*
 * One store coin pack. Pressing scales it to 90%, and OnClick logs the click, puts the owning
 * store popup into its loading view and buys this product id.
 */
using UnityEngine;

public class sbPopupStoreButton : MonoBehaviour
{
	public sbPopupStore popupStore;

	public string id;

	public string nameKey;

	public string price;

	public int coinValue;

	public UILabel title;

	public UISprite coinIcon;

	private void OnPress(bool isDown)
	{
		transform.localScale = isDown ? Vector3.one * 0.9f : Vector3.one;
	}

	public void OnClick()
	{
		sbTracking.SendStorePackClickedEvent(id, coinValue.ToString());
		popupStore.StartTransaction();
		StoreManager.MakePurchase(id);
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
	}
}
