/*
 * Collects a name, feedback and favourite colour from input fields and sends them, with device
 * details, as one update under a per-player child of a Firebase database. SendFeedback validates
 * the input and sets the status text, then runs the coroutine. The coroutine queues the write and,
 * after a fixed 0.8 second pause rather than waiting for the result, hides the dialog and returns
 * the game to PLAYING. The set handlers write the outcome into the feedback field.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleFirebaseUnity;

public class FeedbackDialogController : MonoBehaviour {
	public InputField nameInput;
	public InputField feedbackInput;
	public InputField colorInput;

	public Text statusText;

	public void SendFeedback() {
		// Rejected only when both name and feedback are empty; either one alone is enough.
		if (nameInput.text.Equals (string.Empty) && feedbackInput.text.Equals (string.Empty)) {
			statusText.text = "Please include either your name or a feedback message";
			return;
		}

		statusText.text = "Thank you";

		StopCoroutine ("SendFeedbackCoroutine");
		StartCoroutine ("SendFeedbackCoroutine");

	}

	public IEnumerator SendFeedbackCoroutine() {
		string playerName = nameInput.text;

		if (playerName.Equals (string.Empty)) {
			// An empty name becomes "Player" plus a number from 11111 to 99998, since the integer
			// Range excludes its upper bound.
			playerName = "Player" + UnityEngine.Random.Range(11111, 99999);
		}

		Firebase firebase = Firebase.CreateNew("sample-game.firebaseio.example", "FIREBASE_SECRET_PLACEHOLDER");
		// The data lands at FeedbackPhase1/<playerName>.
		Firebase feedbackFirebase = firebase.Child("FeedbackPhase1", true).Child(playerName, true);

		firebase.OnSetSuccess += SetOKHandler;
		firebase.OnSetFailed += SetFailHandler;

		Dictionary<string, object> feedbackData = new Dictionary<string, object>();
		feedbackData.Add ("Feedback", feedbackInput.text);
		feedbackData.Add ("Favourite Color", colorInput.text);
		feedbackData.Add ("Time", DateTime.Now);
		feedbackData.Add ("Device Name", SystemInfo.deviceName);
		feedbackData.Add ("Device Type", SystemInfo.deviceType);
		feedbackData.Add ("Device Model", SystemInfo.deviceModel);
		feedbackData.Add ("Device OS", SystemInfo.operatingSystem);

		FirebaseQueue queue = new FirebaseQueue(true);

		queue.AddQueueUpdate(feedbackFirebase, feedbackData, string.Empty);

		yield return new WaitForSeconds(0.8f);

		GetComponent<AnimatingDialogController> ().Hide ();
		
		GameStateManager.ChangeState (GameState.PLAYING);

		yield return null;
	}

	void SetOKHandler(Firebase sender, DataSnapshot snapshot) {
		Debug.Log("[OK] Set from key: <" + sender.FullKey + ">");

		feedbackInput.text = "OK: " + sender.FullKey + "|" + snapshot.RawJson;
	}
	
	void SetFailHandler(Firebase sender, FirebaseError err) {
		Debug.Log("[ERR] Set from key: <" + sender.FullKey + ">, " + err.Message + " (" + (int)err.Status + ")");

		feedbackInput.text = "ERROR: " + err.Message + "|" + err.Status;
	}

	public void Clear() {
		statusText.text = string.Empty;
	}
}
