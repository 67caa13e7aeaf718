using UnityEngine;

/// <summary>
/// Plays the current editor map as a puzzle (levelType editorPreview: no drops from the bank, no
/// bulbs). A win marks the map tested and keeps the drops left as its best score; it gives no
/// tokens and no coins.
/// </summary>
public class sbLevelEditorPlayMode : sbLevel
{
	public static new sbLevelEditorPlayMode Instance
	{
		get { return sbLevel.Instance as sbLevelEditorPlayMode; }
	}

	protected override int OnLevelComplete()
	{
		sbEditorData.Instance.SetLevelTestedById(sbEditorData.Instance.currentLevelId);
		sbEditorData.Instance.SetBestScoreById(sbEditorData.Instance.currentLevelId, ammo);
		return 0;
	}
}
