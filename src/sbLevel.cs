using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// Base of every level: the grid of 128x128 cells (cell id = row * width + column, row 0 at the
/// top), the ammo and the turn. A tap grows a creature; the turn runs until no drop is left, then
/// every cell ends its turn and the level is won, lost or idle again.
/// </summary>
public class sbLevel : SingletonMonoBehaviour<sbLevel>
{
	public enum LevelType
	{
		adventure,
		boss,
		editor,
		editorPreview
	}

	public const float cellSize = 128f;

	/// <summary>
	/// Coins given for every win.
	/// </summary>
	public const int winCoins = 10;

	public LevelType levelType;
	public string levelName;
	public int numOfTargets;
	public int maxNumOfTargets;
	public int currentTurnBurstAmount;
	public Color currentLevelBubbleColor;
	public bool isIdle;
	public int ammo;
	public int maxAmmo;
	public int width;
	public int height;
	public int turnsPlayed;
	public sbCell[] cells;

	protected GameObject _grid;
	protected bool _isTurnRunning;
	protected bool _canStepBack;
	protected int _bestTurnBurstAmount;
	private int _bestTurnBurstAmountBeforeTurn;

	/// <summary>
	/// Reads ammo, maxAmmo (ammo when missing), width and height, takes maxAmmo drops from the bank
	/// for adventure and boss levels, builds the cells and waits for the first tap.
	/// </summary>
	public virtual void LoadFromXml(XmlNode levelNode)
	{
		levelName = sbGameData.Instance.currentLevelName;
		ammo = int.Parse(GetAttribute(levelNode, "ammo"));
		maxAmmo = levelNode.Attributes.GetNamedItem("maxAmmo") != null ? int.Parse(GetAttribute(levelNode, "maxAmmo")) : ammo;
		width = int.Parse(GetAttribute(levelNode, "width"));
		height = int.Parse(GetAttribute(levelNode, "height"));
		if (levelType == LevelType.adventure || levelType == LevelType.boss)
		{
			sbGameData.Instance.UpdateDropBank(-maxAmmo, false);
		}
		LoadCells(levelNode);
		isIdle = true;
	}

	protected static string GetAttribute(XmlNode node, string name)
	{
		return node.Attributes.GetNamedItem(name).Value;
	}

	/// <summary>
	/// Puzzle levels hold their cells directly; survival levels pick a stage's variation instead.
	/// </summary>
	protected virtual void LoadCells(XmlNode levelNode)
	{
		LoadGrid(levelNode);
	}

	/// <summary>
	/// Replaces the grid with the &lt;cell&gt; children of cellsNode (width and height already set);
	/// grid indices with no cell get an empty cell. The creatures count themselves as targets in
	/// their Start, on the next frame.
	/// </summary>
	protected void LoadGrid(XmlNode cellsNode)
	{
		if (_grid != null)
		{
			Destroy(_grid);
		}
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		_grid = NGUITools.AddChild(gameObject);
		_grid.name = "Grid";
		numOfTargets = 0;
		maxNumOfTargets = 0;
		_canStepBack = false;
		cells = new sbCell[width * height];
		foreach (XmlNode cellNode in cellsNode.ChildNodes)
		{
			PlaceCell(sbCell.Create(_grid, cellNode.Attributes), int.Parse(GetAttribute(cellNode, "id")));
		}
		for (int id = 0; id < cells.Length; id++)
		{
			if (cells[id] == null)
			{
				PlaceCell(sbCell.Create(_grid, sbCell.Type.empty), id);
				sbTileManager.applyEffectToTile(cells[id].background);
			}
		}
	}

	protected void PlaceCell(sbCell cell, int id)
	{
		cell.id = id;
		cell.name = "Cell" + id;
		cell.transform.localPosition = GetCellPosition(id);
		cells[id] = cell;
	}

	/// <summary>
	/// The grid is centred on the level: a 5 wide grid puts column 0 at x = -256.
	/// </summary>
	public Vector3 GetCellPosition(int id)
	{
		return new Vector3((id % width - (width - 1) / 2f) * cellSize, ((height - 1) / 2f - id / width) * cellSize, 0f);
	}

	protected virtual void Update()
	{
		if (_isTurnRunning && sbDrop.count == 0)
		{
			_isTurnRunning = false;
			foreach (sbCell cell in cells)
			{
				cell.OnEndOfTurn();
			}
			_canStepBack = true;
			CheckEndOfTurn();
		}
	}

	/// <summary>
	/// Won, out of drops, stuck with no creature to tap (failed), or idle again.
	/// </summary>
	protected virtual void CheckEndOfTurn()
	{
		if (IsWon())
		{
			StartCoroutine(Win());
		}
		else if (ammo == 0)
		{
			sbHUDController.Instance.AddPopup("Popups/PopupGameOutOfDrops");
		}
		else if (!HasTappableCreature())
		{
			sbHUDController.Instance.AddPopup("Popups/PopupGameEnd").GetComponent<sbPopupGameEnd>().Setup(sbPopupGameEnd.Type.fail, 0);
		}
		else
		{
			isIdle = true;
		}
	}

	protected virtual bool IsWon()
	{
		return numOfTargets == 0;
	}

	protected bool HasTappableCreature()
	{
		foreach (sbCell cell in cells)
		{
			sbBubble bubble = cell as sbBubble;
			if (bubble != null && bubble.bubbleSize > 0 && bubble.bubbleType != sbBubble.BubbleType.bubbleTarget)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Leaves time for the last burst's effects, saves the progress and opens the end popup.
	/// </summary>
	private IEnumerator Win()
	{
		yield return new WaitForSeconds(1.5f);
		int coins = OnLevelComplete();
		sbHUDController.Instance.AddPopup("Popups/PopupGameEnd").GetComponent<sbPopupGameEnd>().Setup(sbPopupGameEnd.Type.complete, coins);
	}

	/// <summary>
	/// Saves the tokens (2 with the bonus goal) and gives the win's coins; returns the coins shown.
	/// </summary>
	protected virtual int OnLevelComplete()
	{
		sbGameData.Instance.SetLevelTokens(sbGameData.Instance.currentWorldId, sbGameData.Instance.currentLevelId, HasBonus() ? 2 : 1);
		sbGameData.Instance.UpdateCoins(winCoins);
		return winCoins;
	}

	protected virtual bool HasBonus()
	{
		return false;
	}

	public virtual void OnBubbleClicked(sbBubble bubble)
	{
		if (ammo > 0)
		{
			ammo--;
			sbHUDTank.Instance.UpdateAmmo(0.3f);
			isIdle = false;
			currentTurnBurstAmount = 0;
			_bestTurnBurstAmountBeforeTurn = _bestTurnBurstAmount;
			turnsPlayed++;
			_isTurnRunning = true;
			bubble.IncreaseBubbleSize(1);
		}
	}

	/// <summary>
	/// A creature burst; drops is the number of drops it sends (4 or 8).
	/// </summary>
	public virtual void OnBurst(int drops, sbBubble bubble)
	{
		numOfTargets--;
		currentTurnBurstAmount++;
	}

	/// <summary>
	/// The step-back gadget: with one in stock, a turn played and the level idle, spends the gadget,
	/// puts every creature and the best burst of a turn back as they were before the last turn and
	/// gives the drop back.
	/// </summary>
	public void StepBack()
	{
		if (sbGameData.Instance.GetGadgetCount(sbGadget.Type.stepBack) > 0 && _canStepBack && isIdle)
		{
			sbGameData.Instance.UpdateGadgetCount(sbGadget.Type.stepBack, -1);
			foreach (sbCell cell in cells)
			{
				sbBubble bubble = cell as sbBubble;
				if (bubble != null)
				{
					bubble.StepBack();
				}
			}
			ammo++;
			turnsPlayed--;
			_bestTurnBurstAmount = _bestTurnBurstAmountBeforeTurn;
			_canStepBack = false;
			sbHUDTank.Instance.UpdateAmmo(0.3f);
		}
	}

	/// <summary>
	/// Centres the level on a cell (a local position in the grid) at 1.5 times its size; the next
	/// grid built resets it.
	/// </summary>
	public void ZoomInOnCell(Vector3 position)
	{
		transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		transform.localPosition = position * -1.5f;
	}

	/// <summary>
	/// Held presses paint cells in the editor only.
	/// </summary>
	public virtual bool IsPressed()
	{
		return false;
	}

	public virtual void OnCellClicked(sbCell cell)
	{
	}
}
