// Stand-in for NGUI's SpringPanel: eases a panel's localPosition to a target over a few frames (unscaled time,
// so it also runs while the game is paused).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null)
		{
			spring = go.AddComponent<SpringPanel>();
		}
		spring.target = pos;
		spring.strength = strength;
		spring.enabled = true;
		return spring;
	}

	void Update()
	{
		Vector3 position = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		bool done = (position - target).sqrMagnitude < 0.01f;
		transform.localPosition = done ? target : position;
		if (done)
		{
			enabled = false;
		}
	}
}
