/*
 * Shows the colour name of the session's highest-level block and plays a pulse whenever that
 * colour changes. UpdateUI looks the colour up and restarts Animate only when its value differs
 * from the one last shown, passing the sound and wait choices through fields. Animate can wait
 * first and play a sound. It then grows the text to 1.2 scale, swaps in the new name and colour at
 * the peak and shrinks back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TopColorTextController : MonoBehaviour {
	protected static TopColorTextController instance;

	protected BlockColor topBlockColor;
	protected bool waitBeforeAnimation = true;

	protected bool useSoundEffect = true;
	
	/// <summary>
	/// Works with either a TextMesh or a UI Text on the same object and clears whichever is
	/// present.
	/// </summary>
	public void Awake() {		
		if(GetComponent<TextMesh>() != null) {
			GetComponent<TextMesh>().text = string.Empty;
		}

		if(GetComponent<Text>() != null) {
			GetComponent<Text>().text = string.Empty;
		}

		instance = this;
	}
	
	public void Start() {

	}

	public void UpdateUI(bool playSound = true, bool shouldWait = true) {
		BlockColor blockColor = ColorsModel.GetBlockColorByLevel (GameModel.gameSession.GetHighestLevelBlock().level);
		
		if (blockColor != null) {
			// The first colour always animates; after that, a new top level that maps to the same
			// colour value does nothing.
			if(topBlockColor == null || blockColor.value != topBlockColor.value) {
				useSoundEffect = playSound;

				waitBeforeAnimation = shouldWait;

				topBlockColor = blockColor;
				
				StopCoroutine ("Animate");
				StartCoroutine ("Animate");
			}
		}
	}
	
	public IEnumerator Animate() {
		if(waitBeforeAnimation) {
			yield return new WaitForSeconds(0.4f);
		}

		if (useSoundEffect) {
			PlaySoundEffect();		
		}

		float textUpdateAnimDuration = EffectsModel.TOP_COLOR_TEXT_UPDATE_ANIMATION_DURATION;
		
		Vector3 startingScale = transform.localScale;
		// Z is kept, so only the on-screen size pulses.
		Vector3 finalScale = new Vector3(1.2f, 1.2f, startingScale.z);

		float elapsedTime = 0;
		
		while (elapsedTime <= 1.0f) {
			float effectDuration = Mathf.SmoothStep (0, 1, elapsedTime);

			transform.localScale = Vector3.Lerp(startingScale, finalScale, effectDuration);

			elapsedTime += Time.deltaTime / textUpdateAnimDuration;
			yield return new WaitForEndOfFrame ();
		}

		transform.localScale = finalScale;
		
		if(GetComponent<TextMesh>() != null) {
			// The text changes at the largest scale, halfway through the pulse.
			GetComponent<TextMesh>().text = topBlockColor.fullName;
			GetComponent<TextMesh>().color = topBlockColor.GetUnityColor();
		}
		
		if(GetComponent<Text>() != null) {
			GetComponent<Text>().text = topBlockColor.fullName;
			GetComponent<Text>().color = topBlockColor.GetUnityColor();
		}
		
		textUpdateAnimDuration = EffectsModel.TOP_COLOR_TEXT_UPDATE_ANIMATION_DURATION;
		
		startingScale = transform.localScale;
		finalScale = new Vector3(1f, 1f, startingScale.z);
		
		elapsedTime = 0; 
		
		while (elapsedTime <= 1.0f) {
			float effectDuration = Mathf.SmoothStep (0, 1, elapsedTime);
			
			transform.localScale = Vector3.Lerp(startingScale, finalScale, effectDuration);
			
			elapsedTime += Time.deltaTime / textUpdateAnimDuration;
			yield return new WaitForEndOfFrame ();
		}

		transform.localScale = finalScale;
	}
	
	protected void PlaySoundEffect() {
		// Stopping first makes a repeat restart the clip from its beginning.
		GetComponent<AudioSource> ().Stop ();
		GetComponent<AudioSource> ().Play ();
	}
	
	public static TopColorTextController GetInstance() {
		return instance;
	}
}
