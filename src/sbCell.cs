/*
 * The base grid cell also acts as the cell factory. Create reads the "type" attribute and
 * dispatches to the subclass factories, using the editor bubble in editor levels. It then applies
 * the tile effect to every cell background except boundaries. LoadPrefab instantiates the shared
 * Cell prefab and adds the requested component class. Update reports cells under a held pointer to
 * the level. clickedCellId keeps the same cell from being reported twice in a row during one
 * press.
 */
using UnityEngine;
using System.Xml;
using System;

public class sbCell : MonoBehaviour
{
    public enum Type
    {
        boundary,
        empty,
        bubble,
        element,
        boss
    }

    /// <summary>
    /// Set to -1 whenever the pointer is released, so the next press can report any cell.
    /// </summary>
    public static int clickedCellId = 0;
    public static sbCell clickedCell = null;
        
    public static bool isDragging = false;

    public int id;
    public Type type;
    public SpriteRenderer background;
	public Collider2D hitCollider;
        
    public virtual void Update()
    {
		// While the pointer is held, a cell reports itself once when the ray first hits its 3D
		// collider, which lets a drag cross several cells.
		if (sbLevel.Instance.IsPressed() && clickedCellId != id)
        {
            Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (GetComponent<Collider>().Raycast(ray, out hit, 100f))
			{
				clickedCellId = id;
				sbLevel.Instance.OnCellClicked(this);
			}
        }
		else if (!sbLevel.Instance.IsPressed())
		{
			clickedCellId = -1;
		}
    }

    public static sbCell Create(GameObject parent, XmlAttributeCollection cellParams)
    {
        Type type = (Type)Enum.Parse(typeof(Type), cellParams.GetNamedItem("type").Value);
        sbCell cell = null;
        switch (type)
        {
            case Type.boundary:
            case Type.empty:
                cell = sbCell.Create(parent, type);
                break;
            case Type.bubble:
				if (sbLevel.Instance is sbLevelEditor)
				{
                	cell = sbBubbleEditor.Create(parent, cellParams);
				}
				else
				{
                	cell = sbBubble.Create(parent, cellParams);
				}
                break;
            case Type.element:
                cell = sbElement.Create(parent, cellParams);
                break;
            case Type.boss:
                cell = sbBoss.Create(parent, cellParams);
                break;
        }
		
		// Boundary cells keep their background without the tile effect.
		if ( cell.type != Type.boundary )
		{
			sbTileManager.applyEffectToTile(cell.background);
		}
		
		return cell;
    }
	
	/// <summary>
	/// Boundaries get a child with a 2D collider for hits. Editor levels add a cell-sized 3D
	/// collider so the press raycast can find the cell.
	/// </summary>
	public static sbCell Create(GameObject parent, Type cellType)
	{
		sbCell cell = LoadPrefab<sbCell>(parent, cellType);
		if (cellType == Type.boundary)
		{
			GameObject boundary = NGUITools.AddChild(cell.gameObject, (GameObject)Resources.Load("Game/Boundary"));
			cell.hitCollider = boundary.GetComponent<BoxCollider2D>();
		}

		if ( sbLevel.Instance is sbLevelEditor)
		{
			cell.gameObject.AddComponent<BoxCollider>().size = new Vector3(sbLevel.cellSize, sbLevel.cellSize, 1);
		}		
		
		cell.UpdateSprite();	
		return cell;
	}

    /// <summary>
    /// T chooses the component class while cellType sets the cell's type; callers cast the result
    /// back to T.
    /// </summary>
    protected static sbCell LoadPrefab<T>(GameObject parent, Type cellType) where T : sbCell
    {
        GameObject cellPrefab = NGUITools.AddChild(parent, (GameObject)Resources.Load("Game/Cell"));

        sbCell cell = cellPrefab.AddComponent<T>();
        cell.type = cellType;

        cell.background = cellPrefab.transform.FindChild("Background").GetComponent<SpriteRenderer>();

        return cell;
    }

    /// <summary>
    /// Rebuilds the cell as the given type in the same parent slot, keeping its position, name and
    /// id.
    /// </summary>
    public static sbCell Clone(sbCell cell, Type type)
    {
        sbCell newCell = sbCell.Create(cell.transform.parent.gameObject, type);
        newCell.transform.localPosition = cell.transform.localPosition;
        newCell.name = cell.name;
        newCell.id = cell.id;
        return newCell;
    }

    public virtual void UpdateSprite()
    {
    }

    protected virtual void OnClick()
    {

    }
	
	public virtual void OnEndOfTurn()
	{
	}
	
	/// <summary>
	/// In the base class only boundaries stop a drop; other plain cells let it pass.
	/// </summary>
	public virtual void OnDropEnter(sbDrop drop)
	{
		if(type == Type.boundary)
		{
			drop.Splash();
		}
	}

    /// <summary>
    /// Records the pressed cell and the drag flag from the UI press event.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            clickedCell = this;
            isDragging = true;
        }
        else
        {
            isDragging = false;
        }
    }
}
