using UnityEngine;

/// <summary>
/// Counts the frames since it woke, so a finished game can report the average frame rate it ran at.
/// </summary>
public class FpsController : MonoBehaviour {
	protected static FpsController instance;

	protected int framesCount;
	protected float startTime;

	protected void Awake() {
		instance = this;

		framesCount = 0;
		startTime = Time.unscaledTime;
	}

	protected void Update() {
		framesCount++;
	}

	/// <summary>
	/// Frames per unscaled second since Awake, so slow motion does not change the figure.
	/// </summary>
	public float GetAverageFPS() {
		float elapsedTime = Time.unscaledTime - startTime;

		if (elapsedTime <= 0) {
			return 0;
		}

		return framesCount / elapsedTime;
	}

	public static FpsController GetInstance() {
		return instance;
	}
}
