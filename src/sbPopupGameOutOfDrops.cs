/*
 * Offers a timed continue when the player runs out of drops. The continue is paid in coins, or
 * through the moreDrops store product when the world's continue price is 0. A countdown driven by
 * InvokeRepeating calls UpdateContinue each second and ends in SwitchToReplay, which leaves only
 * replay. Buying refills ammo to maxAmmo and destroys the popup. Store events, subscribed while
 * the popup is enabled, report purchase and product-list results, and _makingPurchase links
 * purchase failures to a purchase started here.
 */
using UnityEngine;

public class sbPopupGameOutOfDrops : sbPopup {
	public UILabel continueText;
	public UILabel continuePrice;
	public UILabel dropCostLabel;
	public UILabel IAPWarningLabel;
	public GameObject buttonContinue;
	public GameObject buttonReplay;
	public GameObject buttonHome;
	public GameObject loading;
	private string _continueText;
	/// <summary>
	/// Seconds shown on the continue text; a value below 0 marks an expired countdown.
	/// </summary>
	private int _continueTimer;
	private bool _makingPurchase;
	private int _continuePrice;
	
	protected override void Start() {
		base.Start ();
		// Indexed by world id, so each world has its own continue price.
		_continuePrice = sbGameData.continuePrices[sbGameData.Instance.currentWorldId];
		dropCostLabel.text = sbLevel.Instance.maxAmmo.ToString ();
		buttonReplay.SetActive (false);
		
		if (_continuePrice == 0) {
			//Display a warning that this will invoke an IAP
			IAPWarningLabel.text = Localization.instance.Get("iap_warning_continue");
			// If the products are not loaded yet, the popup goes straight to replay and asks the
			// store to reload; OnProductListReceived can bring the countdown back later.
			buttonContinue.SetActive (StoreManager.areProductsLoaded);
			if (StoreManager.areProductsLoaded) {
				continuePrice.text = StoreManager.products ["moreDrops"].price;
				// The first tick comes after 0.5 s and then one every second; _continueTimer is
				// set below, before the first tick runs.
				InvokeRepeating("UpdateContinue", 0.5f, 1.0f);
			}
			else {
				StoreManager.ReInit ();
				SwitchToReplay ();
			}
		
		}
		else {
			//Hide the warning as this is a normal coin purchase
			IAPWarningLabel.gameObject.SetActive(false);
			buttonContinue.SetActive (true);
			continuePrice.text = _continuePrice.ToString("N0");
			sbTools.AddCoinsIcon(continuePrice, UIWidget.Pivot.Center);
			InvokeRepeating("UpdateContinue", 0.5f, 1.0f);
		}
		_continueText = Localization.instance.Get( "game_continue" );
		_continueTimer		= 5;
	}
	
	public override void OnClose() {
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Negative_voice"));
	}

	private void UpdateContinue() {
		// Decrements, then tests: starting from 5, the label shows 4, 3, 2, 1 and 0, and the sixth
		// tick reaches -1 and switches to replay.
		if( ( _continueTimer -= 1 ) > -1 ) {
			continueText.text = _continueText + "  " + _continueTimer.ToString();
		}
		else {
			SwitchToReplay();
		}
	}

	/// <summary>
	/// Ends the continue offer: CancelInvoke stops the countdown, the continue controls hide,
	/// replay appears, and the loss is sent to tracking and the content request.
	/// </summary>
	private void SwitchToReplay() {
		// Trigger lose game animation
		Animator anim = this.GetComponent<Animator>();
		if(anim) {
			anim.SetTrigger("TriggerLose");
		}

		// Deal with display elements
		IAPWarningLabel.gameObject.SetActive(false);
		CancelInvoke();
		continueText.gameObject.SetActive (false);
		buttonContinue.SetActive (false);
		buttonReplay.SetActive (true);
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Lose"));
		sbTracking.SendLevelLoseEvent();
		PlayHavenManager.Instance.ContentRequest("game_levellose");
	}
	
	/// <summary>
	/// Stops the countdown first so it cannot switch to replay while a purchase or store visit is
	/// in progress.
	/// </summary>
	private void OnContinue() {
		CancelInvoke ();
		buttonContinue.SetActive (false);
		buttonReplay.SetActive (false);		
		
		if (_continuePrice == 0) {
			// Marks a purchase as started here so OnPurchaseFailed reacts only to this one;
			// content and home stay hidden behind the loading indicator until a store event
			// arrives.
			_makingPurchase = true;
			_content.SetActive (false);
			buttonHome.SetActive (false);
			loading.SetActive (true);
			StoreManager.MakePurchase ("moreDrops");
			sbTracking.SendStorePackClickedEvent("moreDrops", "1");
		}
		else {
			if (sbGameData.Instance.userCoins >= _continuePrice) {
				sbGameData.Instance.UpdateCoins (-_continuePrice);
				sbTracking.SendContinueBuyEvent();
				NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
				// Refills to full ammo, idles the level and gives selection back to the receiver
				// held before this popup; OnPurchaseSuccesful repeats these steps for the store
				// path.
				sbLevel.Instance.ammo = sbLevel.Instance.maxAmmo;
				sbHUDTank.Instance.UpdateAmmo (0.5f);
				sbLevel.Instance.isIdle = true;
				Destroy (gameObject);
				sbMainController.Instance.selectedObject = _prevReceiver; 
			}
			else {
				// Not enough coins: the store opens with OnContinueResumed as its callback, and
				// the countdown stays stopped until that callback runs.
				sbMainController.Instance.OpenStorePopup( new System.Action( OnContinueResumed ) );
				CancelInvoke ();
			}
		}
	}


	/// <summary>
	/// After a return from the store, restarts the countdown from 5 and rebuilds the price and
	/// continue button for either payment kind, in the same way as Start.
	/// </summary>
	public void OnContinueResumed() {
		_continueTimer = 5;
		continueText.text = _continueText + "  " + _continueTimer.ToString();
		// A price of 0 means the continue is the "moreDrops" store product, as in Start.
		if (_continuePrice == 0) {
			IAPWarningLabel.text = Localization.instance.Get ("iap_warning_continue");
			buttonContinue.SetActive (StoreManager.areProductsLoaded);
			if (StoreManager.areProductsLoaded) {
				continuePrice.text = StoreManager.products ["moreDrops"].price;
				InvokeRepeating ("UpdateContinue", 0.5f, 1.0f);
			} else {
				StoreManager.ReInit ();
				SwitchToReplay ();
			}
		} 
		else {
			buttonContinue.SetActive (true);
			continuePrice.text = _continuePrice.ToString ("N0");
			sbTools.AddCoinsIcon (continuePrice, UIWidget.Pivot.Center);
			InvokeRepeating ("UpdateContinue", 0.5f, 1.0f);
		}
	}

	
	/// <summary>
	/// Acts only on the moreDrops product id; other purchases leave the popup open.
	/// </summary>
	private void OnPurchaseSuccesful(string productId) {
		if (productId == "moreDrops") {	
			sbTracking.SendStorePackBuyEvent("moreDrops", "1");
			NativeBridge.ShowAlert( Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeSuccess"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback", true, 0, 0);
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
			sbLevel.Instance.ammo = sbLevel.Instance.maxAmmo;
			sbHUDTank.Instance.UpdateAmmo (0.5f);
			sbLevel.Instance.isIdle = true;
			Destroy (gameObject);
			sbMainController.Instance.selectedObject = _prevReceiver; 
		}
	}
	
	private void OnPurchaseFailed() {
		if (_makingPurchase) {
			NativeBridge.ShowAlert( Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeFailed"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback", true, 0, 0);
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Wrong_2"));
			loading.SetActive(false);
			_content.SetActive (true);
			// OnContinue froze the timer when it cancelled the countdown. If the timer had not
			// expired, the countdown resumes from that value; otherwise only replay and home come
			// back.
			if (_continueTimer > -1) {
				InvokeRepeating("UpdateContinue", 0.5f, 1.0f);
				buttonContinue.SetActive(true);
				buttonHome.SetActive(true);
			}
			else {
				continueText.gameObject.SetActive (false);
				buttonContinue.SetActive(false);
				buttonReplay.SetActive(true);
				buttonHome.SetActive(true);
			}
			// Cleared so that a later failure event, not tied to a purchase made here, is ignored.
			_makingPurchase = false;
		}
	}
	
	private void OnReplay() {
		if(sbHUDController.Instance.OnRestart("ctn:globlins:game lose")) {
			Destroy (gameObject);
			sbSoundManager.Instance.SetMusicVolume (1.0f);
		}
	}
	
	/// <summary>
	/// Brings the popup back from replay to the countdown, as Start shows it with products loaded.
	/// </summary>
	private void OnProductListReceived() {
		IAPWarningLabel.gameObject.SetActive (true);
		continueText.gameObject.SetActive (true);
		buttonReplay.SetActive (false);
		buttonContinue.SetActive (true);
		continuePrice.text = StoreManager.products ["moreDrops"].price;
		InvokeRepeating ("UpdateContinue", 0.5f, 1.0f);	
	}
	
	/// <summary>
	/// A failed product list shows an error alert and falls back to replay.
	/// </summary>
	private void OnProductListFailed() {
		NativeBridge.ShowAlert( Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeError"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback", true, 0, 0);
		continueText.gameObject.SetActive (false);
		buttonContinue.SetActive (false);
		buttonReplay.SetActive (true);
	}
	
	/// <summary>
	/// The store events are static, so the handlers are added on enable and removed on disable; a
	/// disabled or destroyed popup then stops receiving them.
	/// </summary>
	private void OnEnable() {
		StoreManager.productListReceivedEvent += OnProductListReceived;
		StoreManager.productListFailedEvent += OnProductListFailed;
		StoreManager.purchaseSuccessfulEvent += OnPurchaseSuccesful;
		StoreManager.purchaseFailedEvent += OnPurchaseFailed;
	}
	
	private void OnDisable() {
		StoreManager.productListReceivedEvent -= OnProductListReceived;
		StoreManager.productListFailedEvent -= OnProductListFailed;
		StoreManager.purchaseSuccessfulEvent -= OnPurchaseSuccesful;
		StoreManager.purchaseFailedEvent -= OnPurchaseFailed;
	}
}
