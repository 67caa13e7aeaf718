/*
 * Drives the level editor end to end through the Play and UICamera helpers: each test starts at
 * the main menu, seeds saved maps through sbEditorData, opens the editor's popup from World3, then
 * taps, drags and runs frames before checking labels, game data and the raw maps file. Open has to
 * come first; Center then picks a slot in the popup's grid, and Paint works only once the editor
 * itself is open, because it looks cells up under LevelEditor(Clone)/Grid.
 */
using UnityEngine;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Cells for the winning test: a normal bubble at 7, a multi at 15 and a target at 16, all of
	/// size 4; that test ends the map by tapping 15, or 7 and then 15.
	/// </summary>
	const string Win = "<cell id=\"7\" type=\"bubble\" bubbleType=\"bubbleNormal\" bubbleSize=\"4\"/><cell id=\"15\" type=\"bubble\" bubbleType=\"bubbleMulti\" bubbleSize=\"4\"/><cell id=\"16\" type=\"bubble\" bubbleType=\"bubbleTarget\" bubbleSize=\"4\"/>";

	static sbEditorData Data { get { return sbEditorData.Instance; } }

	static string Text(string path) { return Play.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Reads the saved file as text, so tests can check the XML exactly as written.
	/// </summary>
	static string Maps() { return System.IO.File.ReadAllText(Play.dataPath + "/" + sbEditorData.fileName); }

	/// <summary>Main menu with the editor unlocked and these maps saved, then the editor's popup.</summary>
	static void Open(int maps, string cells)
	{
		Play.ToMainMenu();
		sbGameData.Instance.isEditorUnlocked = true;
		// The tests rely on added maps getting ids from 1 upwards, which is why the second one is
		// titled "My puzzle 2".
		for (int i = 0; i < maps; i++)
		{
			Data.AddNewEditorMap(cells);
		}
		Play.Tap("Play");
		Play.Tap("World3");
	}

	/// <summary>
	/// Slot 0 is the Create entry and each map follows it 300 units further on, so Center(2) drags
	/// 600 to the left and shows the second map; the 3 seconds let the scroll settle.
	/// </summary>
	static void Center(int item)
	{
		UICamera.Drag(Play.Find("Levels/Grid"), -300 * item);
		Play.Run(3);
	}

	static void Paint(params string[] cells)
	{
		// Every cell is pressed while nothing is released, making one stroke across all of them; a
		// single Release ends the stroke.
		foreach (string cell in cells)
		{
			UICamera.Press(Play.Find("LevelEditor(Clone)/Grid/" + cell));
			Play.Run(0.2f);
		}
		UICamera.Release();
		Play.Run(0.2f);
	}

	static void AtEditorPopup(string title)
	{
		Assert.Equal("MenuWorldSelection(Clone)", sbMainController.Instance.currentPage);
		Assert.Equal(title, Text("PopupLevelEditor(Clone)/Title"));
	}

	[Fact]
	public void PopupListsMapsAndDeletesWithConfirmation()
	{
		// Three maps plus the Create slot make the grid's four children; the Create slot shows
		// "Create" and has no Edit button.
		Open(3, "");
		Assert.Equal(4, Play.Find("Levels/Grid").transform.childCount);
		Assert.Equal("Create", Text("Purchase/Label"));
		Assert.Null(GameObject.Find("Buttons/Edit"));
		Center(2);
		Assert.Equal("My puzzle 2", Text("PopupLevelEditor(Clone)/Title"));
		Assert.Equal("Test", Text("Purchase/Label"));
		Play.Tap("Buttons/Delete");
		Assert.Equal("Delete puzzle 2?", Text("Content/Message"));
		Play.Tap("Buttons/No");
		Assert.Equal(3, Data.GetMapCount());
		Assert.Equal("My puzzle 2", Text("PopupLevelEditor(Clone)/Title"));
		Play.Tap("Buttons/Delete");
		// Only Yes removes map 2 from the file; the grid drops to three children and slot 2 now
		// holds map 3.
		Play.Tap("Buttons/Yes");
		AtEditorPopup("Level Editor");
		Assert.Equal(3, Play.Find("Levels/Grid").transform.childCount);
		Assert.DoesNotContain("id=\"2\"", Maps());
		Center(2);
		Assert.Equal("My puzzle 3", Text("PopupLevelEditor(Clone)/Title"));
		Play.Tap("Buttons/Edit");
		Assert.NotNull(sbLevelEditor.Instance as sbLevelEditor);
	}

	[Fact]
	public void EditorPaintsSavesAndTests()
	{
		Open(0, "");
		Play.Tap("Purchase");
		Play.Tap("bubbleMulti");
		Play.Tap("size3");
		// Painting a cell again replaces it, so cell 1 ends as a target and cell 2 as a boundary,
		// while cell 0 stays a size-3 multi.
		Paint("Cell0", "Cell1", "Cell2");
		Play.Tap("bubbleTarget");
		Paint("Cell1");
		Play.Tap("boundary");
		Paint("Cell2");
		Assert.NotNull(GameObject.Find("Cell1/Target(Clone)"));
		Play.Tap("AmmoUp");
		Play.Tap("AmmoUp");
		Play.Tap("AmmoDown");
		// Two ups and one down give 11, so a new map starts at 10 ammo.
		Assert.Equal("11", Text("Tank/Ammo"));
		Play.Tap("Save");
		string map = Maps();
		Assert.Contains("ammo=\"11\"", map);
		Assert.Contains("<cell id=\"0\" type=\"bubble\" bubbleType=\"bubbleMulti\" bubbleSize=\"3\" />", map);
		Assert.Contains("<cell id=\"1\" type=\"bubble\" bubbleType=\"bubbleTarget\" bubbleSize=\"3\" />", map);
		Assert.Contains("<cell id=\"2\" type=\"boundary\" />", map);
		Assert.True(Data.DoesLevelScreenShotExistById(1));
		Play.Tap("Test");
		Assert.NotNull(sbLevelEditorPlayMode.Instance);
		Assert.Equal(11, sbLevel.Instance.ammo);
		Assert.Equal(sbBubble.BubbleType.bubbleTarget, ((sbBubble)sbLevel.Instance.cells[1]).bubbleType);
	}

	[Fact]
	public void ToolButtonsForwardTheirReleaseToTheEditor()
	{
		Open(1, "");
		Center(1);
		Play.Tap("Buttons/Edit");
		// Back and then Save go through UICamera.Tap rather than Play.Tap; Back wins: the popup
		// for map 1 comes back and no screenshot is written.
		UICamera.Tap(Play.Find("Back"));
		UICamera.Tap(Play.Find("Save"));
		Play.Run(3);
		AtEditorPopup("My puzzle 1");
		Assert.False(Data.DoesLevelScreenShotExistById(1));
	}

	[Fact]
	public void PlayModeWinKeepsTestedAndBestScoreAcrossLaunches()
	{
		Open(1, Win);
		int drops = sbGameData.Instance.dropsInBank, coins = sbGameData.Instance.userCoins;
		Center(1);
		Play.Tap("Purchase");
		Play.Tap("Cell15");
		Play.Run(3);
		// A play-mode win must leave the bank's drops and coins as they were.
		Assert.Equal(drops, sbGameData.Instance.dropsInBank);
		Assert.Equal(coins, sbGameData.Instance.userCoins);
		Play.Tap("Continue");
		AtEditorPopup("My puzzle 1");
		// After a relaunch the tested flag and the best score of 9 have to come back from the
		// saved file, and the map's button reads Play instead of Test.
		Play.Launch();
		Play.Run(10);
		Assert.True(Data.HasLevelBeenTestedByIndex(0));
		Play.Tap("Play");
		Play.Tap("World3");
		Center(1);
		Assert.Equal("Best score: 9", Text("Complete2"));
		Assert.Equal("Play", Text("Purchase/Label"));
		Play.Tap("Purchase");
		Play.Tap("Cell7");
		Play.Tap("Cell15");
		Play.Run(3);
		Assert.NotNull(GameObject.Find("PopupGameEnd(Clone)"));
		Assert.Equal(9, Data.GetBestScoreById(1));
	}

	[Fact]
	public void CorruptedMapsFileShowsThePopupAndIsWrittenAnew()
	{
		Open(1, "");
		// A cut-off maps file, so the next launch cannot parse it.
		System.IO.File.WriteAllText(Play.dataPath + "/" + sbEditorData.fileName, "<maps><level");
		Play.Launch();
		Play.Run(6);
		Assert.Equal("Your saved puzzles could not be read.", Text("PopupFileCorruption(Clone)/Content/Message"));
		Play.Tap("Buttons/Ok");
		Play.Run(6);
		Assert.Equal(0, Data.GetMapCount());
		Data.AddNewEditorMap("");
		// "<maps><level id=\"1\"" is 19 characters long, so the rewritten file starts fresh, and
		// the new map takes id 1 again.
		Assert.Equal("<maps><level id=\"1\"", Maps().Substring(0, 19));
	}
}
