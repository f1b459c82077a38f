using UnityEngine;

/// <summary>
/// Logs left-button mouse events; this script does not register itself, so it must be subscribed
/// elsewhere.
/// </summary>
public class TestMouseInputScript : MonoBehaviour {


	// Use this for initialization
	void Start () {	
	}

	// SENDING THE MESSAGE TO THE GENERIC DATA SO WE CAN CHANGE IT
	public void onMouseHandler(IUserInputData data){

		//Cast the Data as a MouseData
		MouseData mouseData = data as MouseData;
		// The cast gives null for non-mouse data, so this handler must only receive MouseData.
		switch (mouseData.type) {
		case MouseInput.BUTTON_DOWN_LEFT:
			Debug.Log ("MOUSE DOWN: " + mouseData.time);
			break;
		case MouseInput.BUTTON_CLICK_LEFT:
			Debug.Log ("MOUSE CLICK: " + mouseData.time);
			break;
		case MouseInput.BUTTON_UP_LEFT:
			Debug.Log ("MOUSE UP: " + mouseData.time);
			break;
		case MouseInput.BUTTON_MOVE_LEFT:
			Debug.Log ("MOUSE MOVE: " + mouseData.time);
			break;
		}
	}
}
