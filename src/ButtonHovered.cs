/*
 * Forwards UI input to a named handler, passing the hovered object as the message argument. In
 * hover mode, Update sends functionName once each time the hovered object changes. In release
 * mode, OnPress sends it unless the button is disabled or the main controller is loading. With no
 * target set, the message travels upward from the parent.
 */
using UnityEngine;

public class ButtonHovered : MonoBehaviour
{
	public enum ButtonType
	{
		OnRelease = 0,
		OnHover = 1
	}

	public GameObject target;

	public string functionName;

	public ButtonType functionTrigger;

	private GameObject _previousObject;

	public bool isDisabled { get; set; }

	private void Update()
	{
		if (_previousObject != UICamera.hoveredObject && UICamera.hoveredObject != null && functionTrigger == ButtonType.OnHover)
		{
			if (target != null)
			{
				target.SendMessage(functionName, UICamera.hoveredObject, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				transform.parent.SendMessageUpwards(functionName, UICamera.hoveredObject, SendMessageOptions.DontRequireReceiver);
			}
			// Remembering the object makes the hover message fire once per change rather than
			// every frame.
			_previousObject = UICamera.hoveredObject;
		}
	}

	private void OnPress(bool isDown)
	{
		if (!isDisabled && !sbMainController.Instance.isLoading && !isDown && UICamera.hoveredObject != null && functionTrigger == ButtonType.OnRelease)
		{
			if (target != null)
			{
				target.SendMessage(functionName, UICamera.hoveredObject, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				transform.parent.SendMessageUpwards(functionName, UICamera.hoveredObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
