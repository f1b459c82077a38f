using UnityEngine;

public class TestTouchInputScript : MonoBehaviour{

	// Use this for initialization
	void Start () {
		// DOWN is registered with this object and TAP without one; UP, MOVE and HOLD cases never
		// run as they are not subscribed.
		UserInputManager.AddListener (TouchInput.DOWN, onTouchHandler, gameObject);
		UserInputManager.AddListener (TouchInput.TAP, onTouchHandler);
	}

	// SENDING THE MESSAGE TO THE GENERIC DATA SO WE CAN CHANGE IT
	public void onTouchHandler(IUserInputData data){
		
		//Cast the Data as a TouchData
		TouchData touchData = data as TouchData;
		// Gesture data casts to null here, so this handler must not be subscribed to gesture
		// events.
		switch (touchData.type) {
		case TouchInput.DOWN:
			Debug.Log ("WE HAVE TOUCH DOWN: " + touchData.fingerId);
			break;
		case TouchInput.UP:
			Debug.Log ("WE HAVE TOUCH UP: " + touchData.fingerId);
			break;
		case TouchInput.TAP:
			Debug.Log ("WE HAVE TOUCH TAP: " + touchData.fingerId);
			break;
		case TouchInput.MOVE:
			Debug.Log ("WE HAVE TOUCH MOVE: " + touchData.fingerId);
			break;
		case TouchInput.HOLD:
			Debug.Log ("WE HAVE TOUCH HOLD: " + touchData.fingerId);
			break;
		}		
	}
}
