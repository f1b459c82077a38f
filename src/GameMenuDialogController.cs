/*
 * Copies the sound toggle's state into the shared SoundModel flag and logs it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuDialogController : MonoBehaviour {
	public Toggle soundToggle;
	
	public void UpdateSound() {
		SoundModel.soundEnabled = soundToggle.isOn;

		Debug.Log ("Sound updated: " + SoundModel.soundEnabled);
	}
}
