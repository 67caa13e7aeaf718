using UnityEngine;

/// <summary>
/// Small UI helpers shared by menus and popups.
/// </summary>
public static class sbTools
{
	public const string coinSpriteName = "coin";
	public const float coinIconGap = 8f;

	/// <summary>
	/// Adds a coin sprite just after the label's text. The pivot is the label's, so it says where
	/// the text ends: Left ends at its width, Center at half of it, Right at the label's origin.
	/// </summary>
	public static UISprite AddCoinsIcon(UILabel label, UIWidget.Pivot pivot)
	{
		UISprite icon = NGUITools.AddSprite(label.gameObject, null, coinSpriteName);
		icon.pivot = UIWidget.Pivot.Left;
		float textEnd = 0f;
		if (pivot == UIWidget.Pivot.Left)
		{
			textEnd = label.width;
		}
		else if (pivot == UIWidget.Pivot.Center)
		{
			textEnd = label.width / 2f;
		}
		icon.transform.localPosition = new Vector3(textEnd + coinIconGap, 0f);
		return icon;
	}
}
