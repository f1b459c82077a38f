/*
 * Counts the score text up to the session score over several frames. UpdateScore starts a count
 * only when the stored score differs from the session score. The coroutine records the new target
 * at once, so a second call mid-count restarts from the number currently shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreTextController : MonoBehaviour {
	protected static ScoreTextController instance;

	protected int score;
	
	public void Awake() {		
		score = 0;

		GetComponent<TextMesh> ().text = "0";

		instance = this;
	}
	
	public void UpdateScore() {
		if (score == GameModel.gameSession.score) {
			return;
		}
 
		StopCoroutine ("UpdateScoreCoroutine");
		StartCoroutine ("UpdateScoreCoroutine");
	}

	protected IEnumerator UpdateScoreCoroutine() {
		int difference = GameModel.gameSession.score - score;
		
		score = GameModel.gameSession.score;
		
		float elapsedTime = 0;
		// Integer division: a gain of 130 steps by 2 per frame, and any gain under 60 gives 0,
		// which is raised to 1 below.
		float plusValue = Mathf.Round(difference / 60);

		if (plusValue == 0) {
			plusValue = 1;
		}

		while (GetTextInt () < score) {
			float newValue = GetTextInt () + plusValue;
			
			if(newValue <= score) {
				GetComponent<TextMesh> ().text = newValue + "";
			} else {
				GetComponent<TextMesh> ().text = score + "";
			}

			elapsedTime += Time.deltaTime;
			
			yield return new WaitForEndOfFrame ();
		}

		yield return null;
	}

	protected string GetText() {
		return GetComponent<TextMesh> ().text;
	}

	protected int GetTextInt() {
		return int.Parse (GetText());
	}

	public static ScoreTextController GetInstance() {
		return instance;
	}
}
