/*
 * Shows audio and recording settings on toggles in Start, then writes toggle changes back to those
 * settings with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour {

	public Toggle musicToggle;
	public Toggle sfxToggle;
	public Toggle everyplayToggle;
	public Text versionText;

	/// <summary>
	/// Stays true until Start ends, so a handler that runs while Start sets isOn returns early.
	/// </summary>
	private bool disabled = true;

	void Start () {
		if (AudioManager.instance != null) {
			if (musicToggle != null) {
				// The toggles show the inverse of musicOn and sfxOn, so a checked toggle means
				// off, and the handlers invert back.
				musicToggle.isOn = !AudioManager.instance.musicOn;
			}
			if (sfxToggle != null) {
				sfxToggle.isOn = !AudioManager.instance.sfxOn;
			}
		}

		if (everyplayToggle != null) {

			if (GameManager.instance.readyForRecording) {
				everyplayToggle.isOn = GameManager.instance.recordingEnabled;
			} else {
				// Until recording is ready, the toggle stays unchecked and locked.
				everyplayToggle.interactable = false;
			}
		}

		if (versionText != null) {
			versionText.text = "Version: " + Application.version;
		}

		disabled = false;
	}

	public void ToggleMusic() {
		if (disabled) {
			return;
		}

		AudioManager.instance.musicOn = !musicToggle.isOn;
		AudioManager.PlayClick();
	}

	public void ToggleSfx() {
		if (disabled) {
			return;
		}

		AudioManager.instance.sfxOn = !sfxToggle.isOn;
		AudioManager.PlayClick();
	}

	public void ToggleEveryplay() {
		if (disabled) {
			return;
		}

		GameManager.instance.recordingEnabled = everyplayToggle.isOn;
		AudioManager.PlayClick();
	}

}
