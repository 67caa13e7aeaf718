using UnityEngine;
using System.IO;
using System.Xml;

/// <summary>
/// The player's own maps, kept in one XML file under persistentDataPath. A map is a puzzle
/// &lt;level&gt; as in Xml/worlds (ammo, maxAmmo, width, height, &lt;cell&gt; children) with its id,
/// whether it has been won once (tested) and its best score. Saving a map also leaves a placeholder
/// screenshot "map{id}.png" beside the file.
/// </summary>
public class sbEditorData
{
	public const string fileName = "editorMaps.xml";

	/// <summary>
	/// A new map is an empty grid this size, with this many drops.
	/// </summary>
	public const int newMapWidth = 7;
	public const int newMapHeight = 5;
	public const int newMapAmmo = 10;

	private static sbEditorData _instance;

	public static sbEditorData Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new sbEditorData();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The id (not the list index) of the map being edited, played or deleted.
	/// </summary>
	public int currentLevelId;

	private XmlDocument _document;

	private XmlNode maps
	{
		get { return _document.DocumentElement; }
	}

	/// <summary>
	/// Starts with no map; the saved file is read on a later frame by the main controller.
	/// </summary>
	public void LoadData()
	{
		_document = new XmlDocument();
		_document.LoadXml("<maps/>");
		sbMainController.Instance.onTextAssetLoaded = OnTextAssetLoaded;
		sbMainController.Instance.LoadSavedTextAsset(fileName);
	}

	/// <summary>
	/// An empty text means there is no file yet. An unreadable file leaves the list empty and shows
	/// the corruption popup; the next save writes a new file over it.
	/// </summary>
	private void OnTextAssetLoaded(string text)
	{
		if (text == string.Empty)
		{
			return;
		}
		try
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			_document = document;
		}
		catch (XmlException)
		{
			sbMainController.Instance.ShowFileCorruptionPopup();
		}
	}

	private void Save()
	{
		File.WriteAllText(Application.persistentDataPath + "/" + fileName, _document.OuterXml);
	}

	private XmlElement GetMapById(int id)
	{
		return (XmlElement)maps.SelectSingleNode("level[@id='" + id + "']");
	}

	private string GetScreenShotPath(int id)
	{
		return Application.persistentDataPath + "/map" + id + ".png";
	}

	public XmlNode GetCurrentXmlNode()
	{
		return GetMapById(currentLevelId);
	}

	public int GetMapCount()
	{
		return maps.ChildNodes.Count;
	}

	/// <summary>
	/// The list index of the current map, -1 when no map has its id.
	/// </summary>
	public int GetCurrenMapIndex()
	{
		for (int i = 0; i < GetMapCount(); i++)
		{
			if (GetEditorMapIdByIndex(i) == currentLevelId)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The editor popup's scroll offset that centres the current map: the create item comes first,
	/// then the maps, 300 apart (the cellWidth of Popups/PopupLevelEditor's grid). 0 with no current map.
	/// </summary>
	public float GetLevelSelectionOffset()
	{
		return -(GetCurrenMapIndex() + 1) * 300f;
	}

	public int GetEditorMapIdByIndex(int index)
	{
		return int.Parse(((XmlElement)maps.ChildNodes[index]).GetAttribute("id"));
	}

	public bool HasLevelBeenTestedByIndex(int index)
	{
		return bool.Parse(((XmlElement)maps.ChildNodes[index]).GetAttribute("tested"));
	}

	public int GetTankAmmoById(int id)
	{
		return int.Parse(GetMapById(id).GetAttribute("ammo"));
	}

	public int GetBestScoreById(int id)
	{
		return int.Parse(GetMapById(id).GetAttribute("bestScore"));
	}

	public bool DoesLevelScreenShotExistById(int id)
	{
		return File.Exists(GetScreenShotPath(id));
	}

	public Texture2D GetLevelScreenShotById(int id)
	{
		Texture2D screenShot = new Texture2D(2, 2);
		screenShot.LoadImage(File.ReadAllBytes(GetScreenShotPath(id)));
		return screenShot;
	}

	/// <summary>
	/// Appends a new, untested map (cells: its &lt;cell&gt; elements as XML; empty for an empty grid)
	/// with the next free id, after the highest one.
	/// </summary>
	public void AddNewEditorMap(string cells)
	{
		int id = 1;
		for (int i = 0; i < GetMapCount(); i++)
		{
			id = Mathf.Max(id, GetEditorMapIdByIndex(i) + 1);
		}
		XmlDocumentFragment map = _document.CreateDocumentFragment();
		map.InnerXml = string.Format("<level id=\"{0}\" type=\"puzzle\" ammo=\"{1}\" maxAmmo=\"{1}\" width=\"{2}\" height=\"{3}\" tested=\"false\" bestScore=\"0\">{4}</level>",
			id, newMapAmmo, newMapWidth, newMapHeight, cells);
		maps.AppendChild(map);
		Save();
	}

	public void SetCurrentLevelIdFromIndex(int index)
	{
		currentLevelId = GetEditorMapIdByIndex(index);
	}

	public void DeleteMapById(int id)
	{
		maps.RemoveChild(GetMapById(id));
		File.Delete(GetScreenShotPath(id));
		Save();
	}

	public void SetLevelTestedById(int id)
	{
		GetMapById(id).SetAttribute("tested", "true");
		Save();
	}

	/// <summary>
	/// Keeps the higher of the saved and the new score.
	/// </summary>
	public void SetBestScoreById(int id, int score)
	{
		if (score > GetBestScoreById(id))
		{
			GetMapById(id).SetAttribute("bestScore", score.ToString());
			Save();
		}
	}

	/// <summary>
	/// Writes the editor's grid into the current map: every cell but the empty ones, and the ammo.
	/// A changed map has to be won again, so it is untested with no best score. The screenshot
	/// placeholder is written with it.
	/// </summary>
	public void SaveCurrentMap(int ammo, sbCell[] cells)
	{
		XmlElement map = GetMapById(currentLevelId);
		map.InnerXml = string.Empty;
		map.SetAttribute("ammo", ammo.ToString());
		map.SetAttribute("maxAmmo", ammo.ToString());
		map.SetAttribute("tested", "false");
		map.SetAttribute("bestScore", "0");
		foreach (sbCell cell in cells)
		{
			if (cell.type == sbCell.Type.empty)
			{
				continue;
			}
			XmlElement cellNode = _document.CreateElement("cell");
			cellNode.SetAttribute("id", cell.id.ToString());
			cellNode.SetAttribute("type", cell.type.ToString());
			if (cell.type == sbCell.Type.bubble)
			{
				cellNode.SetAttribute("bubbleType", ((sbBubble)cell).bubbleType.ToString());
				cellNode.SetAttribute("bubbleSize", ((sbBubble)cell).bubbleSize.ToString());
			}
			map.AppendChild(cellNode);
		}
		File.WriteAllBytes(GetScreenShotPath(currentLevelId), new byte[0]);
		Save();
	}
}
