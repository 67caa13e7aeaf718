/*
 * Coin store popup that shows a centred scrolling list of coin packs, with one purchase button
 * that acts on whichever pack is centred. Awake builds the packs at once if StoreManager has
 * products, or else hides the content and reloads them; it also pauses the HUD if one exists and
 * is not paused. StoreManager events, bound in OnEnable and removed in OnDisable, drive the
 * loading view, build the packs when the list arrives and show alerts on purchase results. OnClose
 * runs closeCallback once and then clears it.
 */
using System;
using UnityEngine;

public class sbPopupStore : sbPopup
{
	public UICenterOnChild centerOnChild;

	public UIGrid coinPacks;

	public GameObject loading;

	public UILabel purchaseButtonLabel;

	public UISprite purchaseButton;

	public UILabel IAPWarningLabel;

	private GameObject _centeredObject;

	private string _currentName;

	private string _currentPrice;

	public Action closeCallback;

	protected override void Awake()
	{
		base.Awake();
		// The title stays blank until Update copies in the centred pack's name.
		_title.text = string.Empty;
		if (StoreManager.areProductsLoaded)
		{
			CreateCoinPacks();
		}
		else
		{
			StoreManager.ReInit();
			_content.SetActive(false);
		}
		if (sbHUDController.Instance != null && !sbHUDController.Instance.isPaused)
		{
			sbHUDController.Instance.OnPauseButtonPressed();
		}
		sbTracking.SendStorePopupOpenedEvent();
	}

	protected override void Start()
	{
		base.Start();
		IAPWarningLabel.text = Localization.instance.Get("iap_warning_store");
	}

	private void Update()
	{
		if (centerOnChild.centeredObject != null)
		{
			GameObject centeredObject = centerOnChild.centeredObject;
			sbPopupStoreButton storeButton = centeredObject.GetComponent<sbPopupStoreButton>();
			if (storeButton != null)
			{
				// Name and price are copied only when the centred pack changes, but they are
				// written to the labels every frame.
				if (centerOnChild.centeredObject != _centeredObject)
				{
					_currentName = storeButton.nameKey;
					_currentPrice = storeButton.price;
					// This is the object OnPurchaseClicked later asks for its button component.
					_centeredObject = centerOnChild.centeredObject;
				}
				_title.text = _currentName;
				purchaseButtonLabel.text = _currentPrice;
			}
		}
	}

	private void CreateCoinPacks()
	{
		GameObject buttonPrefab = Resources.Load<GameObject>("Popups/PopupStoreButton");
		int packCount = sbGameData.coinPacks.Length;
		StoreManager.StoreProduct[] packs = new StoreManager.StoreProduct[packCount];
		for (int i = 0; i < packCount; i++)
		{
			// Product keys are numbered from 1, so index 0 reads "coinPack1"; every key up to the
			// length of sbGameData.coinPacks has to exist in the product list.
			packs[i] = StoreManager.products["coinPack" + (i + 1)];
		}
		for (int j = 0; j < packCount; j++)
		{
			sbPopupStoreButton button = NGUITools.AddChild(coinPacks.gameObject, buttonPrefab).GetComponent<sbPopupStoreButton>();
			button.id = packs[j].id;
			button.coinIcon.spriteName = packs[j].id;
			button.coinIcon.MakePixelPerfect();
			button.nameKey = Localization.instance.Get(packs[j].id + "_name");
			// Coin amounts pair with products by position, so both must be in the same order.
			button.coinValue = sbGameData.coinPacks[j];
			button.title.text = sbGameData.coinPacks[j].ToString("N0");
			sbTools.AddCoinsIcon(button.title, UIWidget.Pivot.Center);
			button.popupStore = this;
			// A null price leaves the button's price field unchanged, and Update then shows that
			// value on the purchase button.
			if (packs[j].price != null)
			{
				button.price = packs[j].price;
			}
		}
		// Layout and recentring run after every child is added, so the centred pack can be chosen
		// from the full list.
		coinPacks.Reposition();
		centerOnChild.Recenter();
		purchaseButton.gameObject.SetActive(true);
		PlayHavenManager.Instance.ContentRequest("game_shop");
	}

	private void OnEnable()
	{
		StoreManager.storeAvailableEvent += OnStoreAvailable;
		StoreManager.productListReceivedEvent += OnProductListReceived;
		StoreManager.productListFailedEvent += OnProductListFailed;
		StoreManager.purchaseSuccessfulEvent += OnPurchaseSuccesful;
		StoreManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	private void OnDisable()
	{
		StoreManager.storeAvailableEvent -= OnStoreAvailable;
		StoreManager.productListReceivedEvent -= OnProductListReceived;
		StoreManager.productListFailedEvent -= OnProductListFailed;
		StoreManager.purchaseSuccessfulEvent -= OnPurchaseSuccesful;
		StoreManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	public void OnPurchaseClicked()
	{
		// Delegates to the centred pack, whose OnClick switches this popup to loading and starts
		// the purchase.
		sbPopupStoreButton centeredButton = _centeredObject.GetComponent<sbPopupStoreButton>();
		centeredButton.OnClick();
	}

	public void StartTransaction()
	{
		loading.SetActive(true);
		_content.SetActive(false);
		_buttons.SetActive(false);
	}

	private void OnStoreAvailable(bool isStoreAvailable)
	{
		if (!isStoreAvailable)
		{
			NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeError"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
			// When the store is unavailable, the popup alerts and then closes itself.
			OnClose();
		}
		else
		{
			loading.SetActive(true);
		}
	}

	private void OnProductListReceived()
	{
		loading.SetActive(false);
		_content.SetActive(true);
		// Packs are built only now, after content becomes visible again, when the list was missing
		// in Awake.
		CreateCoinPacks();
	}

	private void OnProductListFailed()
	{
		NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeError"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
		OnClose();
	}

	private void OnPurchaseSuccesful(string productId)
	{
		// The list, buttons and loading view are restored on both success and failure, so the
		// player can buy again.
		_buttons.SetActive(true);
		_content.SetActive(true);
		loading.SetActive(false);
		NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeSuccess"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
	}

	private void OnPurchaseFailed()
	{
		_buttons.SetActive(true);
		_content.SetActive(true);
		loading.SetActive(false);
		NativeBridge.ShowAlert(Localization.instance.Get("menu_storeTitle"), Localization.instance.Get("menu_storeFailed"), Localization.instance.Get("menu_ok"), string.Empty, string.Empty, "Camera", "PopupCallback");
		NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Wrong_2"));
	}

	public override void OnClose()
	{
		base.OnClose();
		if (closeCallback != null)
		{
			closeCallback();
		}
		// Clearing the callback after calling it means a second close does not run it again.
		closeCallback = null;
	}
}
