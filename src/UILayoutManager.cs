/*
 * Sizes and places the game overlay mask and the score and combo panels from the measured
 * on-screen size of the board and overlay sprites. It runs at Start and, because of
 * ExecuteInEditMode, on every editor frame. New layout is pushed only when either measured size
 * changes. The slide charger receives the board width through UpdateSize.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UILayoutManager : MonoBehaviour
{
	public Canvas parentCanvas;

	public GameObject gameBoardObject;
	public GameObject gameOverlayObject;
	public GameObject scoreUIObject;
	public GameObject comboUIObject;
	public GameObject gameOverlayMask;


	public SlideChargerUIController slideChargerUIController;

	protected Vector3 gameBoardSize = new Vector3();
	protected Vector3 gameOverlaySize = new Vector3();

	public void Start()
	{
		UpdateVariables();
    }

	protected void Update()
	{
		// Application.isEditor is also true in editor play mode, so per-frame re-measuring happens
		// only inside the editor and never in a build.
		if(Application.isEditor)
			UpdateVariables();
	}

	#region - Logic

	protected void UpdateVariables()
	{
		Vector3 gameBoard = CalculateObjectSize(gameBoardObject);
		Vector3 gameOverlay = CalculateObjectSize(gameOverlayObject);
		// A distance above 0 means any change at all, so the layout is rewritten only when a size
		// actually moves.
		if(Vector3.Distance(gameBoard, gameBoardSize) > 0 || Vector3.Distance(gameOverlay, gameOverlaySize) > 0)	
		{
			gameBoardSize = gameBoard;
			gameOverlaySize = gameOverlay;
			UpdateGameMask();
			UpdateScoreObject();
			UpdateComboObject();
			slideChargerUIController.UpdateSize(gameBoardSize.x);
		}
	}

	protected void UpdateGameMask()
	{
		Vector3 originalSize = GetComponent<RectTransform>().sizeDelta;
		originalSize.x = gameOverlaySize.x;
		originalSize.y = gameOverlaySize.y;
		gameOverlayMask.GetComponent<RectTransform>().sizeDelta = originalSize;

		Vector2 originalPosition = gameOverlayMask.GetComponent<RectTransform>().localPosition;
		originalPosition.y = gameOverlayObject.transform.localPosition.y * parentCanvas.GetComponent<CanvasScaler>().referenceResolution.y / 20;
		// The mask's y offset is -4.0329757% of its height, e.g. a height of 1000 gives y ≈ -40.3.
		originalPosition.y = originalSize.y * 4.0329757f / 100 * -1;

		gameOverlayMask.GetComponent<RectTransform>().localPosition = originalPosition;
	}

	protected void UpdateScoreObject()
	{
		Vector2 newSize = new Vector2();
		// The panel is the board size divided by 3.8, placed 37% of the board width left of centre
		// and half the board height up; a 1080 × 960 board gives about 284 × 253 at (-399.6, 480).
		newSize.x = gameBoardSize.x / 3.8f;
		newSize.y = gameBoardSize.y / 3.8f;
		scoreUIObject.GetComponent<RectTransform>().sizeDelta = newSize;

		Vector2 offset  = scoreUIObject.GetComponent <RectTransform>().localPosition;
		offset.x = gameBoardSize.x * 37.0f / 100 * -1;
		offset.y = gameBoardSize.y * 50.0f / 100;
		scoreUIObject.GetComponent<RectTransform>().localPosition = offset;
	}

	protected void UpdateComboObject()
	{
		Vector2 newSize = new Vector2();
		newSize.x = gameBoardSize.x / 3.8f;
		newSize.y = gameBoardSize.y / 3.8f;
		comboUIObject.GetComponent<RectTransform>().sizeDelta = newSize;

		Vector2 offset  = scoreUIObject.GetComponent <RectTransform>().localPosition;
		// Mirrors the score panel with the same size and height, but at +37% of the board width,
		// to the right of centre.
		offset.x = gameBoardSize.x * 37.0f / 100;
		offset.y = gameBoardSize.y * 50.0f / 100;
		comboUIObject.GetComponent<RectTransform>().localPosition = offset;
	}

	#endregion - Logic

	#region - Utility Methods

	protected Vector3 CalculateObjectSize(GameObject target)
	{
		Sprite sprite = target.GetComponent<SpriteRenderer>().sprite;
		// Width-to-height ratio of the sprite's bounds, used below to derive height from width.
		float unityUnitsToPixels = sprite.bounds.size.x / sprite.bounds.size.y;
		// Scales the sprite's world width by the orthographic size, half the reference width, the
		// object's x scale and the camera aspect; e.g. width 10, ortho 5, reference 1080, scale 1
		// and aspect 0.5625 give 1920, and a 2:1 sprite then has height 960.
		float worldScreenWidth = sprite.bounds.size.x / Camera.main.orthographicSize * parentCanvas.GetComponent<CanvasScaler>().referenceResolution.x / 2 * target.transform.localScale.x / Camera.main.aspect;
		float worldScreenHeight = worldScreenWidth / unityUnitsToPixels;
		// The returned Vector2 widens to a Vector3 with z = 0.
		return new Vector2(worldScreenWidth, worldScreenHeight);
	}

	#endregion - Utility Methods
}
