using UnityEngine;

public class AndroidSplashScreen : MonoBehaviour
{
	public GUITexture tex;

	/// <summary>
	/// Aspect ratios in ascending order; the last entry is a high cap so the final midpoint still
	/// catches wide screens.
	/// </summary>
	private static readonly float[] ratios = new float[] { 1.3333334f, 1.5f, 1.6f, 1.6666666f, 1.7777778f, 10f };

	private static readonly string[] screens = new string[] { "CNLoaders_1920x1280", "CNLoaders_1920x1280", "CNLoaders_1280x800", "CNLoaders_800x480", "CNLoaders_1280x720" };

	private void Start()
	{
		float aspectRatio = (float)Screen.width / Screen.height;
		for (int i = 0; i < ratios.Length - 1; i++)
		{
			// A screen is picked below the midpoint between neighbours; 1.55 is not under
			// (1.5 + 1.6) / 2 = 1.55, so it falls to the next slot.
			float midpoint = (ratios[i] + ratios[i + 1]) / 2f;
			if (aspectRatio < midpoint)
			{
				guiTexture.texture = Resources.Load<Texture>("SplashScreen/" + screens[i]);
				break;
			}
		}
		// Scene 1 is loaded even if no splash texture was chosen.
		Application.LoadLevel(1);
	}
}
