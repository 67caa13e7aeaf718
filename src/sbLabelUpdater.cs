/*
 * Set starts a run and shows the start value at once; each later Update writes the value for the
 * elapsed time until the run ends, so calling Set again restarts it.
 */
using UnityEngine;

/// <summary>
/// Counts a label's number up from one value to another over some seconds, then raises
/// onTextUpdateFinished.
/// </summary>
public class sbLabelUpdater : MonoBehaviour
{
	public event System.Action onTextUpdateFinished;

	private UILabel _label;
	private int _from;
	private int _to;
	private float _duration;
	private float _time;
	private string _format;
	private bool _isUpdating;

	public void Set(UILabel label, int from, int to, float seconds, string format)
	{
		_label = label;
		_from = from;
		_to = to;
		_duration = seconds;
		_format = format;
		_time = 0f;
		_isUpdating = true;
		_label.text = from.ToString(format);
	}

	private void Update()
	{
		if (!_isUpdating)
		{
			return;
		}
		_time += Time.deltaTime;
		// A zero or negative duration gives 1 on the first frame, so there is no division by zero.
		float progress = _time >= _duration ? 1f : _time / _duration;
		// The cast truncates toward zero, so 10 to 20 at progress 0.55 shows 15. The exact target
		// appears only at progress 1.
		_label.text = (_from + (int)((_to - _from) * progress)).ToString(_format);
		if (progress >= 1f)
		{
			_isUpdating = false;
			if (onTextUpdateFinished != null)
			{
				onTextUpdateFinished();
			}
		}
	}
}
