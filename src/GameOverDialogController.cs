/*
 * Fills the game-over dialog with the final score and with the level and colour of the
 * highest-level block. Awake stores the component in a static instance. Activate uses that
 * instance to enable and refresh the dialog, so Awake must have run before Activate is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameOverDialogController : MonoBehaviour {
	protected static GameOverDialogController instance;
	
	//Top Level Block Data
	public Text scoreText;
	public Image blockImage;
	public Text blockLevel;
	public Text colorNameText;
	public Text colorValueText;

	/// <summary>
	/// Highest-level block, read again on each refresh.
	/// </summary>
	protected BlockData topData;
	
	protected void Awake() {
		instance = this;
	}
	
	protected void Start() {
		
	}
	
	protected void OnEnable() {

	}
	
	public static GameOverDialogController GetInstance() {
		return instance;
	}
	
	public void UpdateUI() {
		StopCoroutine ("UpdateUICoroutine");
		StartCoroutine ("UpdateUICoroutine");
	}
	
	public IEnumerator UpdateUICoroutine() {
		topData = GameModel.gameSession.GetHighestLevelBlock ();

		if(topData == null || topData.level == 0) {
			StopCoroutine("UpdateUICoroutine");
			yield return null;
		}
		
		//Score
		scoreText.text = GameModel.gameSession.GetScore().ToString();
		
		//Block Level
		blockImage.color = topData.GetUnityColor ();
		blockLevel.text = topData.level.ToString();
		
		//Color Data
		colorNameText.color = topData.GetUnityColor ();
		colorNameText.text = ColorsModel.GetBlockColorByLevel (topData.level).fullName;
		colorValueText.color = topData.GetUnityColor ();
		// The value text is the level's raw colour string with a leading #.
		colorValueText.text = "#" + ColorsModel.GetRawColorByLevel(topData.level);
		
		yield return null;
	}
	
	public static void Activate() {
		instance.gameObject.SetActive (true);
		instance.UpdateUI ();
	}
}
