/*
 * Colors a bubble's sprite parts from a palette configured on the singleton. Each PartColor maps
 * one body part to per-world color lists plus fixed double and multi colors. UpdateColor first
 * sets bubble.bubbleColor from the first palette entry. In the editor it paints every part with
 * that color; elsewhere it paints part by part according to bubble type and size.
 */
using UnityEngine;

public class sbBubbleColor : SingletonMonoBehaviour<sbBubbleColor>
{
	
    public Color currentColor { get; private set; }
    public sbBubble bubble { get; set; }

    /// <summary>
    /// Entry 0 also supplies bubble.bubbleColor, which end-game effects use as the level color.
    /// </summary>
    public PartColor[] partColors;

    public static void UpdateColor(sbBubble bubble)
    {
		int worldId = sbGameData.Instance.currentWorldId;
	
        SetBubbleColor(bubble);

		if( sbLevel.Instance is sbLevelEditor)
		{
            foreach (SpriteRenderer part in bubble.bubbleParts.parts)
            {
                part.color = bubble.bubbleColor;
            }
		}
		else
		{
			
	        // Worlds without an entry for this part are skipped. A single color applies at every
	        // size; otherwise the index is size-1, so size 2 uses color[1], and size 0 uses
	        // color[3].
	        if (bubble.bubbleType == sbBubble.BubbleType.bubbleNormal || bubble.bubbleType == sbBubble.BubbleType.bubbleTarget)
	        {
		
				foreach(PartColor partColor in sbBubbleColor.Instance.partColors)
				{
					if(partColor.worldColors.Length <= worldId) continue; 
					if(partColor.worldColors[worldId].color.Length==1)
					{
						bubble.bubbleParts.parts[(int)partColor.bodyPart].color = partColor.worldColors[worldId].color[0];
					}
					else
					{
						if(bubble.bubbleSize > 0)
						{
							bubble.bubbleParts.parts[(int)partColor.bodyPart].color = partColor.worldColors[worldId].color[bubble.bubbleSize-1];
						}
						else
						{
							bubble.bubbleParts.parts[(int)partColor.bodyPart].color = partColor.worldColors[worldId].color[3];
						}
					}
				}
		
			}
	        else if (bubble.bubbleType == sbBubble.BubbleType.bubbleMulti)
	        {
				// Multi and double bubbles ignore the world and size and take one flat color per
				// part.
				foreach(PartColor partColor in sbBubbleColor.Instance.partColors)
				{
					bubble.bubbleParts.parts[(int)partColor.bodyPart].color = partColor.multiColor;
				}
	        }
	        else if (bubble.bubbleType == sbBubble.BubbleType.bubbleDouble)
	        {
				foreach(PartColor partColor in sbBubbleColor.Instance.partColors)
				{
					bubble.bubbleParts.parts[(int)partColor.bodyPart].color = partColor.doubleColor;
				}
	        }
		}
    }

    private static void SetBubbleColor(sbBubble bubble)
    {
        int worldId = sbGameData.Instance.currentWorldId;
        switch (bubble.bubbleType)
        {
            case sbBubble.BubbleType.bubbleNormal:
            case sbBubble.BubbleType.bubbleTarget:
				
				// The first color of the first part for the current world stands for the whole
				// bubble.
				bubble.bubbleColor = sbBubbleColor.Instance.partColors[0].worldColors[worldId].color[0];
				
                break;
            case sbBubble.BubbleType.bubbleDouble:
                bubble.bubbleColor = sbBubbleColor.Instance.partColors[0].doubleColor;
                break;
            case sbBubble.BubbleType.bubbleMulti:
                bubble.bubbleColor = sbBubbleColor.Instance.partColors[0].multiColor;
                break;
        }
    }

    [System.Serializable]
    public class WorldColor
    {
        /// <summary>
        /// Either one color for all sizes or one per size, 1 to 4.
        /// </summary>
        public Color[] color;
    }
	
	[System.Serializable]
	public class PartColor
	{
		public sbBubbleParts.BodyPart bodyPart;
	    public Color multiColor;
	    public Color doubleColor;
	
	    public WorldColor[] worldColors;	
	}
}
