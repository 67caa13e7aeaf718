using UnityEngine;

/// <summary>
/// Flip-book animation: each GetNextFrame shows the next of the frames on this object's
/// SpriteRenderer, looping. With no frames it only keeps its place.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
	public Sprite[] frames = new Sprite[0];

	public int currentFrame
	{
		get;
		private set;
	}

	public void Play()
	{
		currentFrame = -1;
		GetNextFrame();
	}

	public void GetNextFrame()
	{
		if (frames.Length > 0)
		{
			currentFrame = (currentFrame + 1) % frames.Length;
			GetComponent<SpriteRenderer>().sprite = frames[currentFrame];
		}
	}
}
