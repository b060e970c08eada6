using UnityEngine;

/// <summary>
/// Show state of a window that menuController opens and closes.
/// </summary>
public class ToggleWindow : MonoBehaviour {
	private bool _show;

	public void SetShowState(bool state) {
		_show = state;
	}

	/// <summary>
	/// Flips the state and the window's Animator "show" flag together.
	/// </summary>
	public void ToggleState() {
		_show = !_show;
		GetComponent<Animator> ().SetBool ("show", _show);
	}
}
