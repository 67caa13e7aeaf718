// Stand-in for NGUI's UICenterOnChild: springs the scroll view so a child sits at the panel's centre; after a
// drag, the nearest child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	[System.NonSerialized] UIScrollView _scrollView;

	public GameObject centeredObject { get; private set; }

	UIScrollView scrollView
	{
		get
		{
			if (_scrollView == null)
			{
				_scrollView = UIScrollView.Find(transform);
				_scrollView.onDragFinished += Recenter;
			}
			return _scrollView;
		}
	}

	void Start()
	{
		Recenter();
	}

	/// <summary>Centres the active child nearest to the panel's centre.</summary>
	public void Recenter()
	{
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
			{
				continue;
			}
			float distance = scrollView.OffsetOf(child).sqrMagnitude;
			if (distance < min)
			{
				min = distance;
				closest = child;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		Vector3 offset = scrollView.OffsetOf(target);
		offset.z = 0f;
		SpringPanel.Begin(scrollView.gameObject, scrollView.transform.localPosition - offset, springStrength);
	}
}
