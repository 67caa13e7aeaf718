using UnityEngine;

/// <summary>
/// Sends functionName on a tap: to the target, or up from this object when no target is set.
/// </summary>
public class ImageButton : MonoBehaviour
{
	public string functionName;

	public GameObject target;

	private void OnClick()
	{
		// Taps are ignored while a page is loading, as ButtonHovered does.
		if (sbMainController.Instance.isLoading)
		{
			return;
		}
		if (target != null)
		{
			target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			SendMessageUpwards(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
