/*
 * The editor variant of a bubble shows a static icon child instead of the animated creature. Its
 * body and number sprites are picked from sbCreationManager's icon tables by type and size. Create
 * and Clone hide sbBubble's with new, so they run only when called through sbBubbleEditor, as
 * sbCell.Create does in editor levels. The parameterless UpdateSprite override reapplies the icons
 * and then the colors.
 */
using UnityEngine;
using System.Xml;
using System;

public class sbBubbleEditor : sbBubble
{
	/// <summary>
	/// This creature's icons (the BubbleEditor child).
	/// </summary>
	private GameObject bubble;
	
    public static new sbCell Create(GameObject parent, XmlAttributeCollection cellParams)
    {
        BubbleType bubbleType = (BubbleType)Enum.Parse(typeof(BubbleType), cellParams.GetNamedItem("bubbleType").Value);
        int bubbleSize = int.Parse(cellParams.GetNamedItem("bubbleSize").Value);

        return Create(parent, bubbleType, bubbleSize);
    }

    /// <summary>
    /// No animator or hitCollider is set up, only the icon child and the cell-sized press collider.
    /// </summary>
    public static new sbCell Create(GameObject parent, BubbleType bubbleType, int bubbleSize)
    {
        sbBubbleEditor editorBubble = (sbBubbleEditor)LoadPrefab<sbBubbleEditor>(parent, Type.bubble);
        editorBubble.bubbleType = bubbleType;
        editorBubble.bubbleSize = bubbleSize;

		editorBubble.bubble = NGUITools.AddChild(editorBubble.gameObject, (GameObject)Resources.Load("Game/BubbleEditor"));

     	editorBubble.gameObject.AddComponent<BoxCollider>().size = new Vector3(sbLevel.cellSize, sbLevel.cellSize, 1);
        editorBubble.bubbleParts = editorBubble.bubble.GetComponent<sbBubbleParts>();
        sbBubbleColor.UpdateColor(editorBubble);

        editorBubble.bubble.transform.localScale = new Vector3(100f, 100f, 1f);
        if (bubbleType == BubbleType.bubbleTarget)
        {
            NGUITools.AddChild(editorBubble.gameObject, (GameObject)Resources.Load("Game/Target"));
        }
		
        editorBubble.UpdateSprite();
        return editorBubble;
    }
	
	public static new sbCell Clone (sbCell cell)
	{
		sbCell newCell;
		if (cell.type == Type.bubble)
		{
			sbBubbleEditor tmpBubble = (sbBubbleEditor)cell;
			newCell = sbBubbleEditor.Create(cell.transform.parent.gameObject, tmpBubble.bubbleType, tmpBubble.bubbleSize);
		}
		else
		{
			newCell = sbBubbleEditor.Create(cell.transform.parent.gameObject, BubbleType.bubbleNormal, 1);
		}
		
		newCell.transform.localPosition = cell.transform.localPosition;
		newCell.name = cell.name;
		newCell.id = cell.id;
		
		return newCell;
	}
	
	/// <summary>
	/// There are four icons per type: bubbleMulti (2) at size 3 uses bubbleIcons[2*4+2] = [10] and
	/// numberIcons[2].
	/// </summary>
	public override void UpdateSprite()
    {
        int type = (int)bubbleType;
        int size = bubbleSize - 1;

		bubble.transform.Find("bubble_bodyIn").GetComponent<SpriteRenderer>().sprite = sbCreationManager.Instance.bubbleIcons[type*4+size];
		bubble.transform.Find("bubble_number").GetComponent<SpriteRenderer>().sprite = sbCreationManager.Instance.numberIcons[size];
		
        sbBubbleColor.UpdateColor(this);
    }
}
