// Stand-in for NGUI's UIScrollView and UIDragScrollView: the panel moves its own localPosition when dragged
// (clipping ignored); its centre stays where the panel started.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public Action onDragFinished;

	[NonSerialized] Vector3 _centre;    // the panel's centre in its parent's space: where it sat before it first moved
	[NonSerialized] bool _hasCentre, _dragged;

	void Awake()
	{
		KeepCentre();
	}

	void KeepCentre()
	{
		if (!_hasCentre)
		{
			_centre = transform.localPosition;
			_hasCentre = true;
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		KeepCentre();
		transform.localPosition += relative;
	}

	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (pressed)
		{
			_dragged = false;
			SpringPanel spring = GetComponent<SpringPanel>();
			if (spring != null)
			{
				spring.enabled = false;
			}
		}
		else if (_dragged)
		{
			_dragged = false;
			if (onDragFinished != null)
			{
				onDragFinished();
			}
			SendMessageUpwards("OnDragFinished", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Moves by the current touch's move (UICamera.Drag).</summary>
	public void Drag()
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		_dragged = true;
		UICamera.dragMoved = true;
		MoveRelative(new Vector3(UICamera.dragDelta.x, UICamera.dragDelta.y, 0f));
	}

	/// <summary>How far a descendant sits from the panel's centre, in the panel's parent space.</summary>
	internal Vector3 OffsetOf(Transform child)
	{
		KeepCentre();
		Vector3 p = child.localPosition;
		for (Transform t = child.parent; t != transform; t = t.parent)
		{
			p = t.localPosition + Scale(t.localScale, p);
		}
		return transform.localPosition + Scale(transform.localScale, p) - _centre;
	}

	static Vector3 Scale(Vector3 s, Vector3 p)
	{
		return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
	}

	/// <summary>The scroll view on t or its nearest parent.</summary>
	internal static UIScrollView Find(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIScrollView scrollView = t.GetComponent<UIScrollView>();
			if (scrollView != null)
			{
				return scrollView;
			}
		}
		return null;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed)
	{
		if (enabled && Target() != null)
		{
			scrollView.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && Target() != null)
		{
			scrollView.Drag();
		}
	}

	UIScrollView Target()
	{
		if (scrollView == null)
		{
			scrollView = UIScrollView.Find(transform);
		}
		return scrollView;
	}
}
