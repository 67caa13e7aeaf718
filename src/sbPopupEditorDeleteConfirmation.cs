using UnityEngine;

/// <summary>
/// Asks before deleting the map sbEditorData.currentLevelId names. The level editor popup closed
/// to show this one, so it opens again however this one closes.
/// </summary>
public class sbPopupEditorDeleteConfirmation : sbPopup
{
	public UILabel message;

	public override void OnOpen()
	{
		_title.text = Localization.instance.Get("editor_delete_title");
		message.text = string.Format(Localization.instance.Get("editor_delete_message"), sbEditorData.Instance.currentLevelId);
	}

	private void OnConfirm()
	{
		sbEditorData.Instance.DeleteMapById(sbEditorData.Instance.currentLevelId);
		OnClose();
	}

	public override void OnClose()
	{
		base.OnClose();
		sbMainController.Instance.ShowLevelEditorPopup();
	}
}
