/*
 * Keeps the queue of upcoming blocks in static lists: dataList holds the block data and
 * elementsList the matching on-screen objects, in the same order with the front at index 0. Awake
 * registers the single instance that the static methods use, so it must run before any of them.
 * Grabbing starts a coroutine that later removes the front pair and appends a freshly generated
 * block. Each insertion or removal re-lays out the queue, with each later element smaller and
 * further along.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PipeLineController : MonoBehaviour {

	/// <summary>
	/// Number of blocks created when the queue starts without saved data.
	/// </summary>
	protected const int initialElementsCount = 3;
	protected const float horizontalOffset = 1.3f;
	protected const float verticalOffset = -3.1f;

	/// <summary>
	/// Filled in by Clear only when a board controller instance exists; otherwise it keeps its zero
	/// value.
	/// </summary>
	protected static Vector3 initialScale = new Vector3 ();
	protected static float verticalGap = 4.2f;
	protected static float horizontalGap = 5.3f;

	public PipelinePosition position;
	public GameObject background;

	protected static PipeLineController instance;
	protected static List<BlockData> dataList = new List<BlockData> ();
	protected static List<GameObject> elementsList = new List<GameObject> ();
	protected static bool initialElementsCreated = false;

	// Use this for initialization
	protected void Awake () {
		instance = this;
		var transformPosition = transform.localPosition;
		var screenWidth = Camera.main.orthographicSize * Camera.main.aspect;
		var containerWidth = transform.localScale.x * background.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		switch (position) {
		case PipelinePosition.LEFT:
			// Places the container so its left edge meets the screen's left edge: half the visible
			// width to the left, plus half the container's own width.
			transformPosition.x = screenWidth * -1 + (containerWidth / 2) ;
			transformPosition.y = 9.7f;
			break;
		case PipelinePosition.TOP:
			transformPosition.x = 0;
			transformPosition.y = 11;
			break;
		}

		transform.localPosition = transformPosition;

		// Runs after instance is assigned, because Clear reaches the transform through instance.
		Clear ();

	}

	// --- STATIC Methods ---
	// Cleans pipeline data and elements
	public static void Clear () {
		dataList = new List<BlockData> ();
		elementsList = new List<GameObject> ();

		if (GameBoardController.GetInstance() != null) {
			initialScale.x = horizontalOffset;
			initialScale.y = horizontalOffset;
			initialScale.z = 1;
		}

		// Keeps the first two children and destroys the block elements after them. Unparenting
		// first lowers childCount at once, because Destroy only takes effect at the end of the
		// frame.
		while (instance.transform.childCount > 2) {
			var child = instance.transform.GetChild (2);
			if (child.gameObject.GetComponent<BlockElementController>() != null) {
				child.transform.parent = null;
				Destroy (child.gameObject);
			}
		}
	}
	public static List<BlockData> GetDataList () {
		return dataList;
	}
	/// <summary>
	/// Uses the caller's list itself as the queue, so later grabs and appends change that same
	/// list.
	/// </summary>
	public static void LoadSavedData (List<BlockData> value) {
		Clear ();
		dataList = value;
		foreach (var data in dataList) {
			CreateUIElement (data);
		}
		initialElementsCreated = true;
	}
	public static void CreateInitialElements () {
		Clear ();
		for (int i = 0; i < initialElementsCount; i++) {
			CreateNewElement ();
		}
		initialElementsCreated = true;
	}
	public static void CreateNewElement () {
		var newData = BlockGenerationModel.GenerateRandomBlockData ();
		dataList.Add (newData);
		CreateUIElement (newData);
	}
	/// <summary>
	/// Elements past the first are built already shrunk by a quarter of initialScale per earlier
	/// element: with 1.3, the second is 0.975 and the third 0.65. RefreshPositions then animates
	/// every element to its final slot.
	/// </summary>
	protected static void CreateUIElement(BlockData value)
	{
		var uiElement = Instantiate(Resources.Load(PrefabsModel.BlockElement)) as GameObject;
        var uiElementScale = new Vector3(initialScale.x, initialScale.y, 1);
		var uiElementPosition = new Vector3 ();
		switch (instance.position) {
		case PipelinePosition.LEFT:
			uiElementPosition.x = elementsList.Count * horizontalGap * -1 + horizontalOffset;
			uiElementPosition.y = 0;
			break;
		case PipelinePosition.TOP:
			uiElementPosition.x = 0;
			uiElementPosition.y = elementsList.Count * verticalGap + verticalOffset;
			break;
		}

		if (elementsList.Count > 0) {
            uiElementScale = initialScale - (uiElementScale * (0.25f * elementsList.Count));
		}

		uiElement.transform.localScale = uiElementScale;
		uiElement.transform.localPosition = uiElementPosition;
		uiElement.GetComponent<BlockElementController> ().SetData (value, true);
        // Passing false keeps the scale and position just set as local values under the pipeline.
        uiElement.transform.SetParent(instance.gameObject.transform, false);

		if (value.type == BlockType.RAINBOW) {
			uiElement.GetComponent<BlockElementController> ().AnimateRainbowColor ();
		}

		elementsList.Add (uiElement);
		RefreshPositions ();
	}
	/// <summary>
	/// Returns a copy, so the caller can change it without touching the queue; GrabCurrentBlockData
	/// returns the stored object.
	/// </summary>
	public static BlockData GetCurrentBlockData () {
		if (!initialElementsCreated) {
			CreateInitialElements ();
		}
		return dataList [0].GetCopy ();
	}
	public static BlockData GrabCurrentBlockData () {
		if (!initialElementsCreated) {
			CreateInitialElements ();
		}
		var currentBlockData = dataList[0];
		// The coroutine is started by name, so the string must match the method name exactly.
		instance.StartCoroutine ("MoveToNextElement");
		return currentBlockData;
	}
    /// <summary>
    /// Until the wait ends, the grabbed data stays at index 0. The removal then drops the front
    /// data and front element together, and CreateNewElement appends one more, which keeps the
    /// queue length constant.
    /// </summary>
    protected IEnumerator MoveToNextElement()
	{
		var lastElement = elementsList [0];
		lastElement.GetComponent<BlockElementController> ().AnimateInPipeLineAtGrab ();
		yield return new WaitForSeconds (EffectsModel.BLOCK_GRAB_PIPELINE_ANIMATION_DURATION);
        dataList.RemoveAt(0);
		RemoveLastUIElement ();
		CreateNewElement ();
    }
	/// <summary>
	/// A rainbow front block is animating, so its animation is stopped before the element is given
	/// the new data.
	/// </summary>
	public static void ModifyCurrentBlockData (BlockData value) {
		if (dataList [0].type == BlockType.RAINBOW) {
			elementsList [0].GetComponent<BlockElementController> ().StopAnimateRainbowColor ();
		}
		dataList [0] = value;
		elementsList [0].GetComponent<BlockElementController> ().SetData (value, true);
	}
	/// <summary>
	/// Despite its name, this removes index 0, the front of the queue.
	/// </summary>
	protected static void RemoveLastUIElement () {
		var firstElement = elementsList [0];
		firstElement.transform.parent = null;
		Destroy (firstElement);
		elementsList.RemoveAt (0);
	}
	/// <summary>
	/// Index i is scaled by 1 - 0.25 * i and spaced one gap further away. For the top layout with i
	/// = 1, that gives scale 0.975 and y = 4.2 - 3.1 = 1.1. Depth z runs from -2 at the front
	/// upward.
	/// </summary>
	protected static void RefreshPositions () {
		for (int i = 0; i < elementsList.Count; i++) {
			var uiElement = elementsList [i];
            var uiElementScale = new Vector3(initialScale.x, initialScale.y, 1);
			if (i > 0) {
                uiElementScale = uiElementScale - (uiElementScale * (0.25f * i));
			}
			var uiElementPosition = uiElement.transform.localPosition;
			switch (instance.position) {
			case PipelinePosition.TOP:
				uiElementPosition.x = 0;
				uiElementPosition.y = i * verticalGap + verticalOffset;
				uiElementPosition.z = i - 2;
				break;
			case PipelinePosition.LEFT:
				uiElementPosition.x = i * horizontalGap * -1 + horizontalOffset;
				uiElementPosition.y = 0;
				uiElementPosition.z = i - 2;
				break;
			}


			uiElement
			.GetComponent<BlockElementController> ()
			.AnimateInPipeline (uiElementPosition, uiElementScale, EffectsModel.PIPELINE_BLOCK_ANIMATION_DURATION);

		}
	}
}
