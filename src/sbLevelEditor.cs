using UnityEngine;
using System;
using System.Xml;

/// <summary>
/// The map editor: the current map of sbEditorData as a grid. Once a tool is chosen, a held touch
/// paints every cell it passes over with it. The HUD's buttons (ButtonHovered) send their released
/// button here: a tool named after its value (a creature's sbBubble.BubbleType, or empty or
/// boundary), a creature size (size1..size4), the tank's ammo, save, test and back.
/// </summary>
public class sbLevelEditor : sbLevel
{
	private bool _hasTool;
	private sbCell.Type _toolCellType;
	private sbBubble.BubbleType _toolBubbleType;
	private int _toolBubbleSize = 1;

	private void Start()
	{
		LoadFromXml(sbEditorData.Instance.GetCurrentXmlNode());
		// Taps don't play in the editor: the creatures only take a tap while the level is idle.
		isIdle = false;
		sbHUDTank.Instance.UpdateAmmo(0f);

		// The HUD is a sibling of the editor, so its buttons are pointed at it here.
		foreach (ButtonHovered button in transform.parent.GetComponentsInChildren<ButtonHovered>(true))
		{
			button.target = gameObject;
		}
		sbMainController.Instance.selectedObject = gameObject;
	}

	public override bool IsPressed()
	{
		return _hasTool && Input.GetMouseButton(0);
	}

	/// <summary>
	/// Replaces the pressed cell with a clone of the chosen tool, in its place and with its id.
	/// </summary>
	public override void OnCellClicked(sbCell cell)
	{
		sbCell newCell;
		if (_toolCellType == sbCell.Type.bubble)
		{
			sbBubbleEditor bubble = (sbBubbleEditor)sbBubbleEditor.Clone(cell);
			bubble.bubbleType = _toolBubbleType;
			bubble.bubbleSize = _toolBubbleSize;
			bubble.UpdateSprite();
			// The clone carries the target mark of the cell it replaced: only a target keeps one.
			Transform target = bubble.transform.FindChild("Target(Clone)");
			if (target != null)
			{
				Destroy(target.gameObject);
			}
			if (_toolBubbleType == sbBubble.BubbleType.bubbleTarget)
			{
				NGUITools.AddChild(bubble.gameObject, (GameObject)Resources.Load("Game/Target"));
			}
			newCell = bubble;
		}
		else
		{
			newCell = sbCell.Clone(cell, _toolCellType);
		}
		if (newCell.type != sbCell.Type.boundary)
		{
			sbTileManager.applyEffectToTile(newCell.background);
		}
		cells[cell.id] = newCell;
		Destroy(cell.gameObject);
	}

	private void OnToolReleased(GameObject button)
	{
		_hasTool = true;
		if (button.name.StartsWith("bubble"))
		{
			_toolCellType = sbCell.Type.bubble;
			_toolBubbleType = (sbBubble.BubbleType)Enum.Parse(typeof(sbBubble.BubbleType), button.name);
		}
		else
		{
			_toolCellType = (sbCell.Type)Enum.Parse(typeof(sbCell.Type), button.name);
		}
	}

	private void OnSizeReleased(GameObject button)
	{
		_toolBubbleSize = int.Parse(button.name.Substring("size".Length));
	}

	private void OnAmmoUp()
	{
		ammo++;
		sbHUDTank.Instance.UpdateAmmo(0f);
	}

	/// <summary>
	/// A map keeps at least one drop.
	/// </summary>
	private void OnAmmoDown()
	{
		ammo = Mathf.Max(1, ammo - 1);
		sbHUDTank.Instance.UpdateAmmo(0f);
	}

	private void OnSave()
	{
		sbEditorData.Instance.SaveCurrentMap(ammo, cells);
	}

	private void OnTest()
	{
		OnSave();
		sbMainController.Instance.LoadEditorPlayMode();
	}

	/// <summary>
	/// Leaves without saving, back to the world selection where the editor's popup opens again.
	/// </summary>
	private void OnBack()
	{
		sbMainController.Instance.LoadMenu("MenuWorldSelection", true);
		sbMainController.Instance.ShowLevelEditorPopup();
	}

	private void OnBackPressed()
	{
		OnBack();
	}
}
