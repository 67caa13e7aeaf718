using UnityEngine;

/// <summary>
/// The editor's creature icons, on its prefab: bubbleIcons holds four sizes per
/// sbBubble.BubbleType (index type * 4 + size - 1), numberIcons the sizes 1 to 4.
/// </summary>
public class sbCreationManager : SingletonMonoBehaviour<sbCreationManager>
{
	public Sprite[] bubbleIcons;
	public Sprite[] numberIcons;
}
