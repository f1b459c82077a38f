/*
 * Slides a UI dialog in and out of its parent by animating its RectTransform anchors. Shown means
 * anchors (0,0)-(1,1), which fill the parent, and hidden means (0,1)-(1,2), one parent height
 * above it. Awake starts the dialog hidden, and in the editor outside play mode Update snaps it to
 * whichever state showInEditor asks for. Show and Hide each stop both move coroutines before
 * starting their own, so only one move runs and it starts from wherever the last one left the
 * anchors.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AnimatingDialogController : MonoBehaviour {
	public bool showInEditor;

	/// <summary>
	/// Seconds per animation, since each frame adds Time.deltaTime / animationDuration to progress;
	/// at .4 a run takes about 0.4 s. At 0 the step is infinite, so the run ends after one frame
	/// and snaps to its end.
	/// </summary>
	[Range (0, 1)]
	public float animationDuration = .4f;

	protected void Awake() {
		HideImmediately ();
	}

	protected void Update() {
		// Only while editing and not playing; in play mode the anchors are left to Show and Hide.
		if(Application.isEditor && !Application.isPlaying) {
			if(showInEditor) {
				ShowImmediately();
			} else {
				HideImmediately();
			}
		}
	}

	public void ShowImmediately() {
		if(GetComponent<RectTransform>().anchorMin.y != 0 && GetComponent<RectTransform>().anchorMax.y != 1) {
			GetComponent<RectTransform> ().anchorMin = new Vector2(0, 0);
			GetComponent<RectTransform> ().anchorMax = new Vector2(1, 1);
		}
	}

	public void HideImmediately() {
		if (GetComponent<RectTransform>().anchorMin.y != 1 && GetComponent<RectTransform>().anchorMax.y != 2) {
			GetComponent<RectTransform> ().anchorMin = new Vector2 (0, 1);
			GetComponent<RectTransform> ().anchorMax = new Vector2 (1, 2);
		}
	}

	public void Show() {
		// Coroutines are started by name so that StopCoroutine with the same name can cancel them,
		// which lets a show interrupt a running hide.
		StopCoroutine ("AnimateHideMove");
		StopCoroutine ("AnimateShowMove");
		StartCoroutine ("AnimateShowMove");
	}

	protected IEnumerator AnimateShowMove() {
		Vector2 startingAnchorMin = GetComponent<RectTransform>().anchorMin;
		Vector2 startingAnchorMax = GetComponent<RectTransform>().anchorMax;
		Vector2 finalAnchorMin = new Vector2(0, 0);
		Vector2 finalAnchorMax = new Vector2(1, 1);

		float elapsedTime = 0;

		while (elapsedTime <= 1.0f) {
			// SmoothStep applied twice gives a steeper ease than the hide's single pass; at
			// progress 0.25 one pass gives 0.156 and two give about 0.066.
			float effectDuration = Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, elapsedTime));

			GetComponent<RectTransform>().anchorMin = Vector2.Lerp(startingAnchorMin, finalAnchorMin, effectDuration);
			GetComponent<RectTransform>().anchorMax = Vector2.Lerp(startingAnchorMax, finalAnchorMax, effectDuration);

			elapsedTime += Time.deltaTime / animationDuration;
			yield return new WaitForEndOfFrame();
		}

		// The loop exits on the first frame past 1 without drawing it, so the exact final anchors
		// are set here.
		GetComponent<RectTransform>().anchorMin = finalAnchorMin;
		GetComponent<RectTransform>().anchorMax = finalAnchorMax;

		yield return null;
	}

	/// <summary>
	/// Same timing as the move, but grows localScale from its current value to 1 instead of moving
	/// anchors.
	/// </summary>
	protected IEnumerator AnimateShowScale() {
		Vector3 startingScale = GetComponent<RectTransform>().localScale;
		Vector3 finalScale = new Vector3(1f, 1f, 1f);

		float elapsedTime = 0;

		while (elapsedTime <= 1.0f) {
			float effectDuration = Mathf.SmoothStep(0, 1, elapsedTime);

			GetComponent<RectTransform>().localScale = Vector3.Lerp(startingScale, finalScale, effectDuration);
			
			elapsedTime += Time.deltaTime / animationDuration;
			yield return new WaitForEndOfFrame();
		}

		GetComponent<RectTransform>().localScale = finalScale;
	}
	
	public void Hide() {
		StopCoroutine ("AnimateShowMove");
		StopCoroutine ("AnimateHideMove");
		StartCoroutine ("AnimateHideMove");
	}

	/// <summary>
	/// Starts from the current anchors, so a hide begun during a show reverses from wherever the
	/// show had reached.
	/// </summary>
	protected IEnumerator AnimateHideMove() {
		Vector2 startingAnchorMin = GetComponent<RectTransform>().anchorMin;
		Vector2 startingAnchorMax = GetComponent<RectTransform>().anchorMax;
		Vector2 finalAnchorMin = new Vector2(0, 1);
		Vector2 finalAnchorMax = new Vector2(1, 2);
		
		float elapsedTime = 0;
		
		while (elapsedTime <= 1.0f) {
			float effectDuration = Mathf.SmoothStep(0, 1, elapsedTime);
			
			GetComponent<RectTransform>().anchorMin = Vector2.Lerp(startingAnchorMin, finalAnchorMin, effectDuration);
			GetComponent<RectTransform>().anchorMax = Vector2.Lerp(startingAnchorMax, finalAnchorMax, effectDuration);
			
			elapsedTime += Time.deltaTime / animationDuration;
			yield return new WaitForEndOfFrame();
		}
		
		GetComponent<RectTransform>().anchorMin = finalAnchorMin;
		GetComponent<RectTransform>().anchorMax = finalAnchorMax;
		
		yield return null;
	}
	
	/// <summary>
	/// Shrinks localScale to 0 and, once finished, switches the game state to PLAYING.
	/// </summary>
	protected IEnumerator AnimateHideScale() {
		Vector3 startingScale = GetComponent<RectTransform>().localScale;
		Vector3 finalScale = new Vector3(0, 0, 0);
		
		float elapsedTime = 0;
		
		while (elapsedTime <= 1.0f) {
			float effectDuration = Mathf.SmoothStep(0, 1, elapsedTime);
			
			GetComponent<RectTransform>().localScale = Vector3.Lerp(startingScale, finalScale, effectDuration);
			
			elapsedTime += Time.deltaTime / animationDuration;
			yield return new WaitForEndOfFrame();
		}
		
		GetComponent<RectTransform>().localScale = finalScale;

		GameStateManager.ChangeState (GameState.PLAYING);
	}
}
