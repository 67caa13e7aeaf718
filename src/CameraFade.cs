/*
 * Drives a full-screen sprite's alpha toward a clear or opaque colour, and shows an animated
 * loading indicator. Fade sets a per-second alpha rate, and Update applies it each frame until
 * alpha crosses 0 or 1. After that the object is hidden on fade-in or left opaque on fade-out.
 * ShowLoading and HideLoading toggle the indicator, and the PlayAnim coroutine steps its frames
 * while isLoading stays true.
 */
using System.Collections;
using UnityEngine;

public class CameraFade : SingletonMonoBehaviour<CameraFade>
{
	public SpriteRenderer _texture;

	public SpriteAnimation _loading;

	public TextMesh _loadingText;

	public Color fadeOutColor = Color.black;

	public Color faceInColor = Color.clear;

	private Color _targetColor;

	private float _deltaAlpha;

	public bool isLoading;

	public bool isFading { get; private set; }

	private void Start()
	{
		_loadingText.renderer.sortingOrder = 150;
	}

	public void Fade(bool isFadeIn, float fadeDuration)
	{
		gameObject.SetActive(true);
		// A zero or negative duration snaps straight to the target colour with no fade, and the
		// object stays active.
		if (fadeDuration <= 0f)
		{
			isFading = false;
			_texture.color = isFadeIn ? faceInColor : fadeOutColor;
			return;
		}
		isFading = true;
		_targetColor = isFadeIn ? faceInColor : fadeOutColor;
		// This is a rate per second: fading alpha 0 to 1 over 0.5 s gives 2, so Update adds 2 ×
		// deltaTime each frame.
		_deltaAlpha = (_targetColor.a - _texture.color.a) / fadeDuration;
	}

	private void Update()
	{
		if (!isFading)
		{
			return;
		}
		// The colour channels are forced to black here, and only alpha moves; the end states below
		// restore the configured colours.
		_texture.color = new Color(0f, 0f, 0f, _texture.color.a + _deltaAlpha * Time.deltaTime);
		if (_deltaAlpha <= 0f && _texture.color.a <= 0f)
		{
			isFading = false;
			_texture.color = faceInColor;
			gameObject.SetActive(false);
		}
		else if (_deltaAlpha >= 0f && _texture.color.a >= 1f)
		{
			isFading = false;
			_texture.color = fadeOutColor;
		}
	}

	public void ShowLoading()
	{
		isLoading = true;
		_loadingText.gameObject.SetActive(true);
		_loadingText.text = Localization.Localize("menu_loading");
		_loading.gameObject.SetActive(true);
		_loading.Play();
		StartCoroutine("PlayAnim");
	}

	public void HideLoading()
	{
		isLoading = false;
		_loadingText.gameObject.SetActive(false);
		_loading.gameObject.SetActive(false);
		StopCoroutine("PlayAnim");
	}

	private IEnumerator PlayAnim()
	{
		while (isLoading)
		{
			_loading.GetNextFrame();
			yield return null;
		}
	}
}
