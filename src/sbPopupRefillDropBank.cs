/*
 * Popup that sells the refill-bank store product. Start shows the price if products are loaded, or
 * else asks StoreManager to reload them. StoreManager event handlers are bound in OnEnable and
 * removed in OnDisable, so they run only while the popup is active. OnRefill hides the content,
 * shows a loading view and starts the purchase. Success alerts, reactivates any game intro popup
 * under the same parent and destroys this one, while failure restores the view.
 */
using UnityEngine;

public class sbPopupRefillDropBank : sbPopup
{
	public UILabel refillBankPrice;

	public UILabel IAPWarningLabel;

	public GameObject buttonRefill;

	public GameObject buttonHome;

	public GameObject loading;

	private bool _makingPurchase;

	protected override void Start()
	{
		base.Start();
		IAPWarningLabel.text = Localization.instance.Get("iap_warning_refill");
		// The button stays hidden until a price can be shown; OnProductListReceived reveals it
		// later.
		buttonRefill.SetActive(StoreManager.areProductsLoaded);
		if (StoreManager.areProductsLoaded)
		{
			refillBankPrice.text = StoreManager.products["refillBank"].price;
		}
		else
		{
			StoreManager.ReInit();
		}
	}

	private void OnRefill()
	{
		_buttons.SetActive(false);
		_content.SetActive(false);
		loading.SetActive(true);
		// Marks a purchase as started from this popup; OnPurchaseFailed acts only while this is
		// set.
		_makingPurchase = true;
		StoreManager.MakePurchase("refillBank");
		sbTracking.SendStorePackClickedEvent("refillBank", "1");
	}

	private void OnPurchaseSuccesful(string productId)
	{
		// Purchase results for any other product are ignored here.
		if (productId == "refillBank")
		{
			sbTracking.SendStorePackBuyEvent("refillBank", "1");
			NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeSuccess"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
			// The intro popup is found by its instantiated name under the same parent and
			// reactivated if present, before this popup is destroyed.
			Transform gameIntroPopup = transform.parent.Find("PopupGameIntro(Clone)");
			if (gameIntroPopup != null)
			{
				gameIntroPopup.gameObject.SetActive(true);
			}
			Destroy(gameObject);
		}
	}

	private void OnPurchaseFailed()
	{
		if (_makingPurchase)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeFailed"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Wrong_2"));
			_buttons.SetActive(true);
			_content.SetActive(true);
			loading.SetActive(false);
			_makingPurchase = false;
			Transform gameIntroPopup = transform.parent.Find("PopupGameIntro(Clone)");
			if (gameIntroPopup != null)
			{
				gameIntroPopup.gameObject.SetActive(true);
			}
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		Transform gameIntroPopup = transform.parent.Find("PopupGameIntro(Clone)");
		if (gameIntroPopup != null)
		{
			gameIntroPopup.gameObject.SetActive(true);
		}
	}

	private void OnProductListReceived()
	{
		// Runs when the list arrives after the ReInit in Start, showing the button together with
		// its price.
		buttonRefill.SetActive(true);
		refillBankPrice.text = StoreManager.products["refillBank"].price;
	}

	private void OnProductListFailed()
	{
		NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeError"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
	}

	private void OnEnable()
	{
		StoreManager.productListReceivedEvent += OnProductListReceived;
		StoreManager.productListFailedEvent += OnProductListFailed;
		StoreManager.purchaseSuccessfulEvent += OnPurchaseSuccesful;
		StoreManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	private void OnDisable()
	{
		StoreManager.productListReceivedEvent -= OnProductListReceived;
		StoreManager.productListFailedEvent -= OnProductListFailed;
		StoreManager.purchaseSuccessfulEvent -= OnPurchaseSuccesful;
		StoreManager.purchaseFailedEvent -= OnPurchaseFailed;
	}
}
