using UnityEngine;

/// <summary>
/// The tile look of each world, on the ColorManager prefab: cells take their world's colour.
/// </summary>
public class sbTileManager : SingletonMonoBehaviour<sbTileManager>
{
	public Color[] tileColors;

	public static void applyEffectToTile(SpriteRenderer tile)
	{
		tile.color = Instance.tileColors[sbGameData.Instance.currentWorldId];
	}
}
