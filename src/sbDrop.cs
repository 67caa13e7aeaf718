using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A drop sent by a burst: it moves one cell per secondsPerCell along its angle (0 right, 90 up,
/// 45 diagonal), calls OnDropEnter of each cell it enters and splashes off the grid. The level's
/// turn lasts while any drop is left.
/// </summary>
public class sbDrop : MonoBehaviour
{
	private static List<sbDrop> _drops = new List<sbDrop>();

	private int _cellId;
	private int _dx;
	private int _dy;
	private float _secondsPerCell;
	private float _time;
	private Vector3 _cellPosition;
	private bool _isSplashed;

	public static int count
	{
		get { return _drops.Count; }
	}

	public static void Init()
	{
		_drops.Clear();
	}

	public static void CleanUp()
	{
		foreach (sbDrop drop in _drops)
		{
			Destroy(drop.gameObject);
		}
		_drops.Clear();
	}

	public static void SetDrop(sbCell cell, float angle, float secondsPerCell)
	{
		GameObject dropObject = NGUITools.AddChild(cell.transform.parent.gameObject);
		dropObject.name = "Drop";
		sbDrop drop = dropObject.AddComponent<sbDrop>();
		double radians = angle * System.Math.PI / 180.0;
		drop._dx = (int)System.Math.Round(System.Math.Cos(radians));
		drop._dy = (int)System.Math.Round(System.Math.Sin(radians));
		drop._secondsPerCell = secondsPerCell;
		drop.SetPosition(cell.id, cell.transform.localPosition);
		_drops.Add(drop);
	}

	/// <summary>
	/// The drop goes on from this cell and position.
	/// </summary>
	public void SetPosition(int id, Vector3 position)
	{
		_cellId = id;
		_cellPosition = position;
		transform.localPosition = position;
	}

	public void Splash()
	{
		_isSplashed = true;
		_drops.Remove(this);
		Destroy(gameObject);
		NGUITools.PlaySound(sbSoundManager.Instance.GetRandomAudioClipFromGroup(sbSoundManager.SoundGroup.SPLAT));
	}

	private void Update()
	{
		_time += Time.deltaTime;
		while (_time >= _secondsPerCell && !_isSplashed)
		{
			_time -= _secondsPerCell;
			EnterNextCell();
		}
		if (!_isSplashed)
		{
			transform.localPosition = _cellPosition + new Vector3(_dx, _dy, 0f) * (sbLevel.cellSize * _time / _secondsPerCell);
		}
	}

	private void EnterNextCell()
	{
		sbLevel level = sbLevel.Instance;
		int column = _cellId % level.width + _dx;
		int row = _cellId / level.width - _dy;
		if (column < 0 || column >= level.width || row < 0 || row >= level.height)
		{
			Splash();
		}
		else
		{
			int id = row * level.width + column;
			SetPosition(id, level.GetCellPosition(id));
			level.cells[id].OnDropEnter(this);
		}
	}
}
