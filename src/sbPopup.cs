using UnityEngine;

/// <summary>
/// Base of every popup. While open it holds sbMainController.selectedObject, so the Back key reaches
/// it (OnBackPressed closes it); closing gives the selection back and destroys the popup.
/// </summary>
public class sbPopup : MonoBehaviour
{
	[SerializeField]
	protected UILabel _title;
	[SerializeField]
	protected GameObject _content;
	[SerializeField]
	protected GameObject _buttons;

	protected GameObject _prevReceiver;		// The object that had the selection before this popup

	protected virtual void Awake()
	{
		_prevReceiver = sbMainController.Instance.selectedObject;
		sbMainController.Instance.selectedObject = gameObject;
	}

	protected virtual void Start()
	{
		OnOpen();
	}

	public virtual void OnOpen()
	{
	}

	/// <summary>
	/// Subclasses that leave by Destroy instead give the selection back themselves.
	/// </summary>
	public virtual void OnClose()
	{
		sbMainController.Instance.selectedObject = _prevReceiver;
		Destroy(gameObject);
	}

	private void OnBackPressed()
	{
		OnClose();
	}
}
