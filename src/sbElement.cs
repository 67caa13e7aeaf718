using UnityEngine;
using System.Xml;

/// <summary>
/// A fixed element on the grid: it holds no creature and stops the drops that reach it.
/// </summary>
public class sbElement : sbCell
{
	public static sbCell Create(GameObject parent, XmlAttributeCollection cellParams)
	{
		return LoadPrefab<sbElement>(parent, Type.element);
	}

	public override void OnDropEnter(sbDrop drop)
	{
		drop.Splash();
	}
}
