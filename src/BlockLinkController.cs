/*
 * Slides a link sprite along one axis between a hidden and a visible coordinate: y for TOP and
 * BOTTOM, x for LEFT and RIGHT. Moves happen either at once or as timed lerps run as named
 * coroutines. In the editor outside play mode, the showInEditor flag sets the pose every frame.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode] public class BlockLinkController : MonoBehaviour
{
	
	public bool showInEditor;
	public LinkPosition position;
	public float hiddenPosValue;
	public float visiblePosValue;


	protected void Awake()
	{
		// Starts hidden with the sprite turned off, so a link stays invisible until Show or
		// ShowInstant runs.
		this.HideInstant(true);
	}

	protected void Update()
	{
		// Edit-mode preview only: ExecuteInEditMode lets Update run in the editor, and in play
		// mode it returns at once so it never competes with the coroutines.
		if (Application.isEditor)
		{
			if (Application.isPlaying)
			{
				return;
			}
			if (this.showInEditor)
			{
				this.ShowInstant();
			}
			else
			{
				// Passing false leaves the renderer's enabled state unchanged while previewing the
				// hidden pose.
				this.HideInstant(false);
			}
		}
	}

	public void HideInstant(bool disableSprite)
	{
		Vector3 localPosition = transform.localPosition;
		switch (this.position)
		{
			case LinkPosition.TOP:
				localPosition.y = this.hiddenPosValue;
				break;
			case LinkPosition.LEFT:
				localPosition.x = this.hiddenPosValue;
				break;
			case LinkPosition.RIGHT:
				localPosition.x = this.hiddenPosValue;
				break;
			case LinkPosition.BOTTOM:
				localPosition.y = this.hiddenPosValue;
				break;
		}
		transform.localPosition = localPosition;
		if (disableSprite)
		{
			GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	public void Hide()
	{
		// Both coroutines are stopped first, so a hide that interrupts a show starts from the
		// current mid-slide position instead of running alongside it.
		StopCoroutine("ShowCoroutine");
		StopCoroutine("HideCoroutine");
		StartCoroutine("HideCoroutine");
	}

	public IEnumerator HideCoroutine()
	{
		Vector3 startingPos = transform.localPosition;
		Vector3 finalPos = transform.localPosition;
		switch (this.position)
		{
			case LinkPosition.TOP:
				finalPos.y = this.hiddenPosValue;
				break;
			case LinkPosition.LEFT:
				finalPos.x = this.hiddenPosValue;
				break;
			case LinkPosition.RIGHT:
				finalPos.x = this.hiddenPosValue;
				break;
			case LinkPosition.BOTTOM:
				finalPos.y = this.hiddenPosValue;
				break;
		}
		float elapsedTime = 0f;
		// The lerp fraction elapsed/duration rises from 0 toward 1. For example, with a duration
		// of 0.2 and 0.05 s frames it samples about 0, 0.25, 0.5 and 0.75, then the loop exits and
		// the exact final position is set.
		while (elapsedTime < EffectsModel.BLOCK_LINK_HIDE_ANIMATION_DURATION)
		{
			transform.localPosition = Vector3.Lerp(startingPos, finalPos, elapsedTime / EffectsModel.BLOCK_LINK_HIDE_ANIMATION_DURATION);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		transform.localPosition = finalPos;
		// The sprite is turned off only after the slide ends, so it stays visible while it
		// retracts.
		GetComponent<SpriteRenderer>().enabled = false;
	}

	public void ShowInstant()
	{
		GetComponent<SpriteRenderer>().enabled = true;
		Vector3 localPosition = transform.localPosition;
		switch (this.position)
		{
			case LinkPosition.TOP:
				localPosition.y = this.visiblePosValue;
				break;
			case LinkPosition.LEFT:
				localPosition.x = this.visiblePosValue;
				break;
			case LinkPosition.RIGHT:
				localPosition.x = this.visiblePosValue;
				break;
			case LinkPosition.BOTTOM:
				localPosition.y = this.visiblePosValue;
				break;
		}
		transform.localPosition = localPosition;
	}

	public void Show()
	{
		StopCoroutine("HideCoroutine");
		StopCoroutine("ShowCoroutine");
		StartCoroutine("ShowCoroutine");
	}

	protected IEnumerator ShowCoroutine()
	{
		// Enabled before moving so the link can be seen sliding out from its hidden pose.
		GetComponent<SpriteRenderer>().enabled = true;
		Vector3 startingPos = transform.localPosition;
		Vector3 finalPos = transform.localPosition;
		switch (this.position)
		{
			case LinkPosition.TOP:
				finalPos.y = this.visiblePosValue;
				break;
			case LinkPosition.LEFT:
				finalPos.x = this.visiblePosValue;
				break;
			case LinkPosition.RIGHT:
				finalPos.x = this.visiblePosValue;
				break;
			case LinkPosition.BOTTOM:
				finalPos.y = this.visiblePosValue;
				break;
		}

		float elapsedTime = 0f;
		while (elapsedTime < EffectsModel.BLOCK_LINK_SHOW_ANIMATION_DURATION)
		{
			transform.localPosition = Vector3.Lerp(startingPos, finalPos, elapsedTime / EffectsModel.BLOCK_LINK_SHOW_ANIMATION_DURATION);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		transform.localPosition = finalPos;
		GetComponent<SpriteRenderer>().enabled = true;
	}
}
