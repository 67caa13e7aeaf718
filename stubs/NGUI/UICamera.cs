// Stand-in for NGUI's UICamera: the component on the UI camera, and the touches the host and tests send.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;

	const int dragFrames = 10;

	static GameObject pressedObject;
	internal static Vector2 dragDelta;      // the current touch's move, read by UIScrollView.Drag
	internal static bool dragMoved;         // a scroll view took the current drag

	/// <summary>The Camera on the UICamera's object.</summary>
	public static Camera mainCamera
	{
		get
		{
			UICamera ui = (UICamera)FindObjectOfType(typeof(UICamera));
			return ui == null ? null : ui.GetComponent<Camera>();
		}
	}

	/// <summary>A touch on go: OnPress(true), OnPress(false), OnClick.</summary>
	public static void Tap(GameObject go)
	{
		hoveredObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A touch dragged dx pixels sideways from go, as a finger moves: one OnDrag step a frame over
	/// dragFrames frames. If no receiver moved a scroll view, the scroll view on go or its parents is dragged.</summary>
	public static void Drag(GameObject go, float dx)
	{
		hoveredObject = go;
		dragDelta = new Vector2(dx / dragFrames, 0f);
		dragMoved = false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		UIScrollView scrollView = null;
		for (int i = 0; i < dragFrames; i++)
		{
			go.SendMessage("OnDrag", dragDelta, SendMessageOptions.DontRequireReceiver);
			if (i == 0 && !dragMoved)
			{
				scrollView = UIScrollView.Find(go.transform);
				if (scrollView != null)
				{
					scrollView.Press(true);
				}
			}
			if (scrollView != null)
			{
				scrollView.Drag();
			}
			Engine.Step();
		}
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (scrollView != null)
		{
			scrollView.Press(false);
		}
	}

	/// <summary>A held touch on go: the mouse goes down over it.</summary>
	public static void Press(GameObject go)
	{
		hoveredObject = go;
		pressedObject = go;
		Input.mousePosition = mainCamera.WorldToScreenPoint(go.transform.position);
		Input.SetMouseButton(true);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The held touch ends.</summary>
	public static void Release()
	{
		Input.SetMouseButton(false);
		if (pressedObject != null)
		{
			pressedObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		pressedObject = null;
	}
}
