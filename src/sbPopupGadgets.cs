using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists every gadget with its cost and the number owned; tapping a row buys one with coins, or
/// opens the store when the coins are too few.
/// </summary>
public class sbPopupGadgets : sbPopup
{
	public GameObject itemTemplate;     // Inactive row (label, collider, button sending OnBuy), copied once per gadget

	protected override void Start()
	{
		base.Start();
		float y = 0f;
		foreach (KeyValuePair<sbGadget.Type, sbGadget> kvp in sbGadget.gadgets)
		{
			GameObject item = NGUITools.AddChild(_content, itemTemplate);
			// The row is named after its gadget type, which OnBuy reads back.
			item.name = kvp.Key.ToString();
			item.transform.localPosition = new Vector3(0f, y);
			item.SetActive(true);
			y -= 100f;
		}
		Refresh();
	}

	void Refresh()
	{
		foreach (KeyValuePair<sbGadget.Type, sbGadget> kvp in sbGadget.gadgets)
		{
			UILabel label = _content.transform.FindChild(kvp.Key.ToString()).GetComponent<UILabel>();
			label.text = string.Format(Localization.instance.Get("gadget_item"), Localization.instance.Get("gadget_" + kvp.Key), kvp.Value.cost, sbGameData.Instance.GetGadgetCount(kvp.Key));
		}
	}

	void OnBuy()
	{
		// The tapped row is the hovered object; its name is the gadget type.
		sbGadget.Type type = (sbGadget.Type)System.Enum.Parse(typeof(sbGadget.Type), UICamera.hoveredObject.name);
		int cost = sbGadget.gadgets[type].cost;
		if (sbGameData.Instance.userCoins < cost)
		{
			sbMainController.Instance.OpenStorePopup(null);
		}
		else
		{
			sbGameData.Instance.UpdateCoins(-cost);
			sbGameData.Instance.UpdateGadgetCount(type, 1);
			NGUITools.PlaySound(sbSoundManager.Instance.GetAudioClip("Select_Positive_voice"));
			Refresh();
		}
	}
}
