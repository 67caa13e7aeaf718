// Stand-in for NGUI's NGUITools: children under a parent, sprites, and button sounds.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty object under parent, at its origin.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Place(go.transform, parent, Vector3.zero, Quaternion.identity, Vector3.one);
		return go;
	}

	/// <summary>A copy of prefab under parent, keeping the prefab's local position, rotation and scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		Place(t, parent, t.localPosition, t.localRotation, t.localScale);
		return go;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>The names of the clips played, for the host's screen; no audio here.</summary>
	public static readonly List<string> soundsPlayed = new List<string>();

	public static void PlaySound(AudioClip clip)
	{
		if (clip != null)
		{
			soundsPlayed.Add(clip.name);
		}
	}

	static void Place(Transform t, GameObject parent, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		t.parent = parent.transform;
		t.localPosition = position;
		t.localRotation = rotation;
		t.localScale = scale;
		t.gameObject.layer = parent.layer;
	}
}
