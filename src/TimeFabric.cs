/*
 * Eases Unity's global time scale toward a target value over a set duration and plays a cue sound
 * when slowing down or returning to normal. The static ModifyTime and ModifyTimeAfter forward to
 * the instance stored in Awake. SetTime records the target and duration and resets progress.
 * Update then lerps Time.timeScale each frame and keeps fixedDeltaTime proportional, so physics
 * steps shrink along with time.
 */
using UnityEngine;
using System.Collections;

public class TimeFabric : MonoBehaviour
{
	public const float DeltaTime = 0.02f;
	
	// == Time Scale constants
	public const float SLOWMODE = 0.1f;
	public const float STOP = 0f;
	public const float NORMAL = 1f;
	
	// == Lerp durations
	public const float SLOWMODE_DURATION = 0.5f;
	public const float REVERTTIME_DURATION = 0.5f;
	
	protected static float currentTimeScale = NORMAL;
	protected static float lerpDuration;
	protected static float speed;
	
	protected static TimeFabric instance;

    public AudioSource SlowTimeAudio;
    public AudioSource RevertTimeAudio;
    // Awake - Executed when the object is instanced.
    public void Awake()
    {
        instance = this;
    }

    // Update - Called every frame before rendering.
    protected void Update()
    {
        // Runs only while the scale differs from the target, so once it arrives Update does
        // nothing until SetTime changes currentTimeScale.
        if (!Mathf.Approximately(Time.timeScale, currentTimeScale))
        {
            // A zero duration sets speed to 1 and snaps to the target in one frame; otherwise
            // speed grows by scaled deltaTime / duration, e.g. 0.033 / 0.5 ≈ 0.066 per frame, and
            // more slowly as the scale drops. Lerp starts from the current scale each frame, so
            // the approach eases out and lands exactly once t clamps at 1.
            if(lerpDuration == 0)
                speed = 1;
            else speed += Time.deltaTime / lerpDuration;

            // timescale manipulation
			float newTimeScale = Mathf.Lerp(Time.timeScale, currentTimeScale, speed);
			

			if (newTimeScale > NORMAL)
				newTimeScale = NORMAL;
			if (newTimeScale < STOP)
				newTimeScale = STOP;
			
			
			Time.timeScale = newTimeScale;
            // At SLOWMODE 0.1 this gives a fixed step of 0.002 seconds instead of 0.02.
            Time.fixedDeltaTime = Time.timeScale * DeltaTime;
        }
    }

    protected void SetTime(float newValue, float duration)
    {
		// Repeating the current target is ignored, so an ease already in progress is not
		// restarted.
		if (currentTimeScale != newValue)
		{
			speed = 0;
			currentTimeScale = newValue;
			lerpDuration = duration;

			// Only SLOWMODE and NORMAL touch the audio; other targets such as STOP leave any
			// playing cue running.
			if (newValue == SLOWMODE)
			{
				instance.SlowTimeAudio.Stop();
                instance.RevertTimeAudio.Stop();
				instance.SlowTimeAudio.Play();
			}
            else if (newValue == NORMAL)
			{
				instance.SlowTimeAudio.Stop();
                instance.RevertTimeAudio.Stop();
				instance.RevertTimeAudio.Play();
			}
		}
    }

    protected void PlayPreSound(float newTime, float duration, float delay)
    {
    }

    public static void ModifyTime(float newTime)
    {
        instance.SetTime(newTime, 0f);
    }

    public static void ModifyTime(float newTime, float duration)
    {
        instance.SetTime(newTime, duration);
    }

    public IEnumerator ModifyTimeAfter_Internal(float newTime, float delay, float duration)
    {
		instance.PlayPreSound(newTime, duration, delay);
        // WaitForSeconds counts scaled time, so the delay stretches while time is slowed and does
        // not end at a scale of 0.
        yield return new WaitForSeconds(delay);

        SetTime(newTime, duration);
    }

    public static void ModifyTimeAfter(float newTime, float delay, float duration)
    {
        instance.StartCoroutine(instance.ModifyTimeAfter_Internal(newTime, delay, duration));
    }
}
