using UnityEngine;

/// <summary>
/// Tells that the saved maps file could not be read; its button closes it.
/// </summary>
public class sbPopupFileCorruption : sbPopup
{
	public UILabel message;

	public override void OnOpen()
	{
		_title.text = Localization.instance.Get("editor_file_corruption_title");
		message.text = Localization.instance.Get("editor_file_corruption_message");
	}
}
