/*
 * Shows the session's current combo as "+N" on whichever TextMesh or UI Text sits on the same
 * object, and exposes the last awakened instance through a static accessor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboTextController : MonoBehaviour {
	protected static ComboTextController instance;
	protected int comboValue;

	/// <summary>
	/// Sets both text kinds to "+0" before Start reads the session, and registers the instance so
	/// that GetInstance works from Awake onward.
	/// </summary>
	public void Awake () {
		comboValue = 0;
		if (GetComponent<TextMesh>() != null) {
			GetComponent<TextMesh>().text = "+" + 0;
		}
		if (GetComponent<Text>() != null) {
			GetComponent<Text>().text = "+" + 0;
		}

		instance = this;
	}

	public void Start () {
		UpdateCombo ();
	}

	/// <summary>
	/// Reads GameModel.gameSession each time, so the session must exist before this is called.
	/// </summary>
	public void UpdateCombo ()
	{
		comboValue = GameModel.gameSession.currentCombo;
		if (GetComponent<TextMesh>() != null) {
			GetComponent<TextMesh>().text = "+" + comboValue.ToString();
		}
		if (GetComponent<Text>() != null) {
			GetComponent<Text>().text = "+" + comboValue.ToString();
		}
	}

	public static ComboTextController GetInstance () {
		return instance;
	}
}
