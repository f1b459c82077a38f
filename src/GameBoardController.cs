/*
 * Builds and runs a grid puzzle board: Awake sizes the board, overlay and blocks to the camera,
 * then a fill coroutine lays out a columns-by-rows grid of elements at 1-based board positions and
 * fills some, either randomly or from the saved session. A drag runs StartSlide, repeated Slide
 * calls, then EndSlide. These build wrap-around copies of the touched row or column, move them
 * together, snap the line to whole cells, destroy whatever ends outside the board and re-key the
 * rest. CheckBoard then refreshes neighbour links, tests the lose rule, updates the session and
 * UI, and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameBoardController : MonoBehaviour
{
	protected const float PADDING = 0.02f;
	/// <summary>
	/// Upper bound on width/height used when sizing the board; on wider screens the board stops
	/// growing with screen width.
	/// </summary>
	protected const float MAX_SCREEN_ASPECT = 0.65f;

	protected const float SNAP_DISTANCE = 0.2f;
	protected const float UN_SNAP_DISTANCE = 0.1f;

	/// <summary>
	/// Kept as floats but compared against int loop counters, so whole values are expected; every
	/// position check in this class treats 1..columns and 1..rows as on the board.
	/// </summary>
	public float rows;
	public float columns;

	public GameObject gameBoardBorder;
	public GameObject gameOverlay;

	public GameObject scoreGuiObject;
	public GameObject comboGuiObject;

	public bool allignGUI = true;

	/// <summary>
	/// Holds every live element, including the temporary exterior copies made during a slide, while
	/// realPosList and the two position maps below hold only on-board cells.
	/// </summary>
	protected List<BlockElementController> elementsList = new List<BlockElementController>();
	/// <summary>
	/// Keyed by board position; CreateEmptyElement overwrites an existing entry at the same key,
	/// and EndSlide re-keys every on-board element after a slide.
	/// </summary>
	protected Dictionary<Vector2, BlockElementController> elementsDict = new Dictionary<Vector2, BlockElementController>();
	protected List<Vector2> realPosList = new List<Vector2>();
	protected Dictionary<Vector2, Vector3> realPosDict = new Dictionary<Vector2, Vector3>();
	/// <summary>
	/// Reverse of realPosDict; keys come from Vector2 positions, so their z is 0, and EndSlide
	/// looks them up the same way.
	/// </summary>
	protected Dictionary<Vector3, Vector2> boardPosDict = new Dictionary<Vector3, Vector2>();

	protected Vector3 blockScale;
	/// <summary>
	/// Static and false, so every snapping branch in StartSlide and Slide is skipped unless this is
	/// changed.
	/// </summary>
	protected static bool USE_SNAPPING = false;

	/// <summary>
	/// StartSlide first fills these with board coordinates, then replaces them with the local
	/// positions of the two end cells of the slid line; Slide clamps against those positions.
	/// </summary>
	protected Vector2 minSlidePos;
	protected Vector2 maxSlidePos;

	/// <summary>
	/// Guards StartSlide, Slide and EndSlide so only one slide runs at a time and slide input
	/// before StartSlide is ignored.
	/// </summary>
	protected bool isSliding = false;
	protected SlideData slideData;
	/// <summary>
	/// Every element moving in the current slide, originals and exterior copies, sorted by their
	/// slidingBlockData coordinate along the slide axis.
	/// </summary>
	protected List<BlockElementController> slidingList = new List<BlockElementController> ();

	protected Vector2 lastSnappedPos; // check if we are hovering this position several times
	protected int lastSnappedContor = -1; // what is our current snapping position 
	protected List<Vector2> snappingPositions = new List<Vector2> ();

	/// <summary>
	/// Set by the most recent Awake; GetInstance returns it to other code.
	/// </summary>
	protected static GameBoardController instance = null; 

	protected void Awake()
	{
		// The collections are recreated here, so anything added before Awake is dropped.
		instance = this;

		elementsList = new List<BlockElementController>();
		elementsDict = new Dictionary<Vector2, BlockElementController>();
		realPosList = new List<Vector2>();
		realPosDict = new Dictionary<Vector2, Vector3>();
		boardPosDict = new Dictionary<Vector3, Vector2>();

		float screenAspectRatio = (float)Screen.width / Screen.height;
		// Orthographic size times two is the visible height in world units; scaling it by
		// width/height gives the visible width. Example: size 5 on 1080x1920 gives 10 * 1080 /
		// 1920 = 5.625.
		float frustrumHeight = Camera.main.orthographicSize * 2 / Screen.height * Screen.width;
		float boardSize = frustrumHeight;
		// On a 1080x1920 screen the ratio 0.5625 keeps the board at the visible width, 5.625 with
		// size 5; on 1536x2048 the ratio 0.75 exceeds 0.65, so the board becomes 10 * 0.65 = 6.5
		// units.
		if (screenAspectRatio > MAX_SCREEN_ASPECT)
		{
			boardSize = Camera.main.orthographicSize * 2 * MAX_SCREEN_ASPECT;
		}

		Debug.Log ("Gameboard size: " + boardSize + "|" + screenAspectRatio + "|" + Screen.width + "|" + Screen.height);

		Vector3 gameBoardScale = transform.localScale;
		// Both axes divide by the sprite's width, giving a uniform scale so the board keeps its
		// sprite's proportions, and 0.95 leaves a small margin.
		gameBoardScale.x = boardSize / GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.95f;
		gameBoardScale.y = boardSize / GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.95f;

		Vector3 gameOverlayScale = gameOverlay.transform.localScale;
		gameOverlayScale.x = gameBoardScale.x;
		gameOverlayScale.y = gameBoardScale.y;

		transform.localScale = gameBoardScale;
		gameBoardBorder.transform.localScale = gameBoardScale;
		gameOverlay.transform.localScale = gameOverlayScale;

		blockScale = new Vector3(1, 1, 1);
		// These local scales are relative to the board, so they shrink as columns or rows grow;
		// with 5 columns x is 0.96 / 5 * 2 = 0.384.
		blockScale.x = (.96f / columns * 2f);
		blockScale.y = (0.96f / rows * 2f);

		if (allignGUI) {
			Vector3 scorePosition = scoreGuiObject.transform.localPosition;
			Vector3 comboPosition = comboGuiObject.transform.localPosition;

			// Score and combo sit mirrored about the board's centre, both offset by the score
			// object's scale; the combo line uses the score object's scale too.
			scorePosition.x = -1 * ((0.85375f * frustrumHeight) - (scoreGuiObject.transform.localScale.x * 1.92f));
			comboPosition.x = ((0.85375f * frustrumHeight) - (scoreGuiObject.transform.localScale.x * 1.92f));

			scorePosition.y = (0.81775f * frustrumHeight);
			comboPosition.y = (0.81775f * frustrumHeight);

			scoreGuiObject.transform.localPosition = scorePosition;
			comboGuiObject.transform.localPosition = comboPosition;
		}
	}

	public void PopulateBoardWithEmptyBlocks()
	{
		// ResetBoard runs first so the nested loops below fill the board with fresh elements. The
		// i/j loops visit all column-by-row positions and record each cell's local position in
		// both directions for EndSlide's snapping.
		ResetBoard();

		for (int i = 1; i <= columns; i++)
		{
			for (int j = 1; j <= rows; j++)
			{
				Vector2 newBoardPos = new Vector2(i, j);
				BlockElementController element = CreateEmptyElement(newBoardPos, false);
				// Converting to Vector2 drops z, so position lookups compare only x and y.
				Vector2 realPos = element.transform.localPosition;
				boardPosDict[realPos] = newBoardPos;
				realPosDict[newBoardPos] = realPos;
				realPosList.Add(realPos);
			}
		}
	}

	public IEnumerator FillInitialBlocksCoroutine()
	{
		PopulateBoardWithEmptyBlocks();
		yield return new WaitForSeconds(0.1f);
		// Integer arithmetic truncates: a 5x5 board at 40 percent gives 25 * 40 / 100 = 10 blocks.
		// The while loop below only ends if this count is no greater than elementsList.Count,
		// since each index is used once.
		int initialElementsCount = (int)(columns * rows) * BlockGenerationModel.INITIAL_ELEMENTS_PERCENTAGE_TO_FILL / 100;

		List<int> indexesUsed = new List<int>();
		int obstaclesSpawned = 0;

		int elementsSpawned = 0;
		while (elementsSpawned < initialElementsCount)
		{
			// Random.Range with int bounds excludes the upper bound, so any index of elementsList
			// can be picked; a repeat is rejected by continue without yielding, so retries run in
			// the same frame.
			int randomIndex = UnityEngine.Random.Range(0, elementsList.Count);
			if (indexesUsed.Contains(randomIndex))
			{
				continue;
			}

			BlockElementController elementController = elementsList[randomIndex];
			int typeChance = Random.Range(0, 100);
			BlockType spawnType = BlockType.STANDARD;

			// typeChance spans 0..99, so the chance constant acts as a percentage, and obstacles
			// also stop once the cap is reached.
			if (typeChance < BlockGenerationModel.INITIAL_OBSTACLE_BLOCK_SPAWN_CHANCE && obstaclesSpawned < BlockGenerationModel.INITIAL_OBSTACLE_MAX_SPAWN_COUNT)
			{
				spawnType = BlockType.OBSTACLE;
				obstaclesSpawned += 1;
			}

			StartCoroutine(elementController.FillInitialBlock(spawnType));
			indexesUsed.Add(randomIndex);

			// Blocks appear one after another, each after the fill duration; only after the loop
			// do the UI update and game start run.
			yield return new WaitForSeconds(EffectsModel.INITIAL_BLOCK_FILL_DURATION);

			elementsSpawned += 1;
		}

		TopColorTextController.GetInstance().UpdateUI(true, false);
		GameManager.StartGame();

		yield return null;
	}

	public IEnumerator LoadGameBoardDataCoroutine()
	{
		PopulateBoardWithEmptyBlocks();
		yield return new WaitForSeconds(0.2f);

		// Working on a copy keeps the session list itself unshuffled.
		List<BlockData> savedBlocks = new List<BlockData>(GameModel.gameSession.blocksList);

		// Each step swaps slot i with a random slot from i to the end, giving a random fill order
		// for the saved blocks.
		for (int i = 0; i < savedBlocks.Count; i++)
		{
			BlockData temp = savedBlocks[i];
			int randomIndex = Random.Range(i, savedBlocks.Count);
			savedBlocks[i] = savedBlocks[randomIndex];
			savedBlocks[randomIndex] = temp;
		}

		foreach (BlockData newData in savedBlocks)
		{
			// Level 0 marks an empty cell, which already exists from PopulateBoardWithEmptyBlocks.
			if (newData.level == 0)
			{
				continue;
			}

			StartCoroutine(elementsDict[newData.position].FillBlockFromSavedData(newData));
			yield return new WaitForSeconds(EffectsModel.SAVED_BLOCKS_FILL_DURATION);
		}

		TopColorTextController.GetInstance().UpdateUI(true, false);
		GameManager.StartGame();

		// saveBoard is false so the just-loaded state is not written back; initialLoad is false,
		// so the UI still updates.
		CheckBoard(false, false);
	}

	// create a new element at a board position
	protected BlockElementController CreateEmptyElement(Vector2 boardPos, bool exterior)
	{
		// The exterior flag is not read; on-board and exterior elements are built the same way and
		// both go into elementsList and elementsDict.
		GameObject element = Instantiate(Resources.Load(PrefabsModel.BlockElement)) as GameObject;
		element.transform.parent = gameObject.transform;

		BlockElementController controller = element.GetComponent<BlockElementController>();

		Vector3 position = new Vector3(0, 0, -2);

		element.transform.localScale = blockScale;
		element.transform.localPosition = position;

		Vector3 realPosition = new Vector3();
		// Expands to (2 * x - columns - 1) * scale * halfWidth, centring the grid on the board:
		// with 5 columns, x = 1, 3, 5 gives factors -4, 0, 4, so neighbouring cells sit one scaled
		// sprite width apart. Positions outside 1..columns continue that spacing, which is how
		// exterior copies line up.
		realPosition.x = ( boardPos.x  - (columns - boardPos.x + 1) ) * element.transform.localScale.x * (controller.backgroundSprite.sprite.bounds.size.x / 2);
		// The -1 puts row 1 at the top, so higher row numbers have lower local y.
		realPosition.y = ( boardPos.y  - (rows - boardPos.y + 1) ) * element.transform.localScale.y * (controller.backgroundSprite.sprite.bounds.size.y / 2) * -1;
		realPosition.z = -1;

		element.transform.localPosition = realPosition;

		BlockData elementData = new BlockData();
		// Starts as an empty cell at its board position; fill coroutines and slides replace this
		// data later.
		elementData.level = 0;
		elementData.position = boardPos;

		controller.SetInitialScale(blockScale);
		controller.SetData(elementData);
		controller.AddInputListeners();

		elementsList.Add(controller);
		elementsDict[boardPos] = controller;

		return controller;
	}

	public List<BlockData> GetNeighbours(Vector2 pos)
	{
		List<BlockData> neighboursList = new List<BlockData>();
		BlockData newData = new BlockData();

		// Each side is bounds-checked before lookup, so edge cells get fewer neighbours; the order
		// is x-1, y-1, x+1, y+1.
		if (pos.x > 1)
		{
			newData = elementsDict[new Vector2(pos.x - 1, pos.y)].GetData();
			if (newData != null)
			{
				neighboursList.Add(newData);
			}
		}

		if (pos.y > 1)
		{
			newData = elementsDict[new Vector2(pos.x, pos.y - 1)].GetData();
			if (newData != null)
			{
				neighboursList.Add(newData);
			}
		}

		if (pos.x < columns)
		{
			newData = elementsDict[new Vector2(pos.x + 1, pos.y)].GetData();
			if (newData != null)
			{
				neighboursList.Add(newData);
			}
		}

		if (pos.y < rows)
		{
			newData = elementsDict[new Vector2(pos.x, pos.y + 1)].GetData();
			if (newData != null)
			{
				neighboursList.Add(newData);
			}
		}

		return neighboursList;
	}

	public void CheckBoard(bool saveBoard = true, bool initialLoad = false) 
	{
		// Only on-board blocks are refreshed; exterior copies outside 1..columns and 1..rows are
		// skipped.
		List<BlockData> boardDataList = GetBoardDataList();
		foreach (BlockData data in boardDataList)
		{
			List<BlockData> neighboursList = GetNeighbours(data.position);
			elementsDict[data.position].UpdateNeighbours(neighboursList);
		}

		// Neighbour links are refreshed before the lose check and session update run.
		CheckLoseConditions();
		GameModel.UpdateSession ();


		if (!initialLoad) {
			TopColorTextController.GetInstance().UpdateUI (true, true);
		}

		if (saveBoard) {
			StorageManager.SaveGame ();
		}
	}

	public int GetAverageLevel()
	{
		// Only standard, non-empty blocks count, and integer division truncates: levels 2, 3 and 3
		// give 8 / 3 = 2. With none counted the result is 0.
		int sum = 0;
		int count = 0;

		foreach (BlockElementController control in elementsList)
		{
			BlockData data = control.GetData();
			if (data.type == BlockType.STANDARD && data.level != 0)
			{
				sum += data.level;
				count += 1;
			}
		}

		if (sum != 0 && count != 0)
		{
			return sum / count;
		}

		return 0;
	}

	public void CheckLoseConditions()
	{
		// While SlideModel.CanSlide reports a slide is possible, the board is never judged lost.
		if (SlideModel.CanSlide()) // we still have a slide move left
		{
			return;
		}

		// if all the pieces we encounter are obstacles
		bool canMove = false;
		bool onlyObstacles = true;

		List<BlockData> obstaclesList = new List<BlockData> ();

		// One ACTIVE or EMPTY element anywhere ends the scan with onlyObstacles false, so the game
		// goes on; otherwise obstacle-type data is collected for the level comparison below.
		foreach (BlockElementController control in elementsList)
		{
			// check if all the elements are obstacles
			if (control.state == BlockElementState.ACTIVE || control.state == BlockElementState.EMPTY)
			{
				onlyObstacles = false;
				break;
			}
			else
			{
				if (control.GetData ().type == BlockType.OBSTACLE)
				{
					obstaclesList.Add (control.GetData ().GetCopy ());
				}
			}
		}

		if (onlyObstacles)
		{
			// When only obstacles remain, the next pipeline block decides: a standard block whose
			// level matches an obstacle level leaves the game running, while a standard block
			// without a match or an obstacle block sets canMove and starts GameOverSequence.
			BlockData nextBlock = PipeLineController.GetCurrentBlockData ();
			if (nextBlock.type == BlockType.STANDARD)
			{
				// check if there is an piece similar to the next one we have
				int nextLevel = nextBlock.level;
				bool levelFound = false;
				foreach (BlockData data in obstaclesList)
				{
					if (data.level == nextLevel)
					{
						levelFound = true;
						break;
					}
				}
				
				if (!levelFound)
				{
					canMove = true;
				}
			}
			else if (nextBlock.type == BlockType.OBSTACLE)
			{
				canMove = true;
			}
		}

		if (canMove)
		{
			// Started by method name, so the coroutine name must keep matching GameOverSequence.
			StartCoroutine ("GameOverSequence");
		}
	}

	public IEnumerator GameOverSequence()
	{
		// The state changes first, and after a short pause the session's blocks are erased one by
		// one in shuffled order, empty ones included, before GameManager.GameOver runs.
		GameStateManager.ChangeState (GameState.GAME_OVER_ANIMATION);
		yield return new WaitForSeconds(0.4f);

		List<BlockData> blocksList = new List<BlockData>(GameModel.gameSession.blocksList);

		for (int i = 0; i < blocksList.Count; i++)
		{
			BlockData temp = blocksList[i];
			int randomIndex = UnityEngine.Random.Range(i, blocksList.Count);
			blocksList[i] = blocksList[randomIndex];
			blocksList[randomIndex] = temp;
		}


		foreach (BlockData blockData in blocksList)
		{
			elementsDict[blockData.position].EraseElementAtGameOver();
			yield return new WaitForSeconds(EffectsModel.GAME_OVER_BLOCKS_ERASE_DURATION);
		}

		yield return new WaitForSeconds(0.4f);

		GameManager.GameOver();
	}

	// return a list with all the settled blocks 
	public List<BlockData> GetBoardDataList() 
	{
		List<BlockData> boardDataList = new List<BlockData>();
		foreach (BlockElementController controller in elementsList) 
		{
			// Exterior copies made during a slide lie outside these bounds, so only on-board
			// blocks are listed, each as a GetCopy.
			if (controller.GetData ().position.x >= 1 && controller.GetData ().position.x <= columns && controller.GetData ().position.y >= 1 && controller.GetData ().position.y <= rows) 
			{
				boardDataList.Add (controller.GetData ().GetCopy());
			}
		}

		return boardDataList;
	}

	// return the blockdata of all the blocks of a certain type
	public List<BlockData> GetBoardDataListByType(BlockType value) 
	{
		List<BlockData> boardDataList = new List<BlockData>();
		foreach (BlockElementController controller in elementsList) 
		{
			// Same bounds test as GetBoardDataList plus a type filter; here the GetData results
			// are added without GetCopy.
			if (controller.GetData ().position.x >= 1 && controller.GetData ().position.x <= columns && controller.GetData ().position.y >= 1 && controller.GetData ().position.y <= rows && controller.GetData ().type == value) 
			{
				boardDataList.Add (controller.GetData ());
			}
		}

		return boardDataList;
	}

	// destroy all blocks
	protected void ResetBoard()
	{
		// Each block child is detached before Destroy so childCount drops at once and the loop
		// advances; otherwise GetChild(0) would keep returning the same child until the end of the
		// frame.
		while (transform.childCount > 0)
		{
			Transform child = transform.GetChild(0);
			if (child.gameObject.GetComponent<BlockElementController>())
			{
				child.parent = null;
				Destroy(child.gameObject);
			}
		}
	}

	// get a block element controller
	public BlockElementController GetBlockElementFromPosition(Vector2 position)
	{
		// Returns null for a position with no element, whereas RemoveAtPos and most other lookups
		// index elementsDict directly.
		if (elementsDict.ContainsKey(position))
		{
			return elementsDict[position];
		}

		return null;
	}

	public void RemoveAtPos(Vector2 pos)
	{
		elementsDict[pos].EraseElement ();
	}

	public void RemoveAtPos (Vector2 pos, Vector2 origin)
	{
		elementsDict [pos].EraseElementAndNeighbours (origin);
	}

	public static GameBoardController GetInstance()
	{
		return instance;
	}

	public Vector3 GetBlockScale()
	{
		return blockScale;
	}

#region SLIDE

	// slide mechanics (should be put in a different class :) )
	public void StartSlide(SlideData value)
	{
		// don't start a new slide until the last one is not finished
		if (isSliding)
		{
			return;
		}

		// The whole setup runs in one call: exterior copies, slide limits, optional snap points,
		// neighbour relinking, then OnSlideStarted.
		GameStateManager.ChangeState(GameState.SLIDING);

		slideData = value;
		slideData.elementController = elementsDict[value.boardPos];

		// Local position of the touched block; Slide's snapping will not snap again to this same
		// point.
		lastSnappedPos = new Vector2 ();
		lastSnappedPos.x = slideData.elementController.transform.localPosition.x;
		lastSnappedPos.y = slideData.elementController.transform.localPosition.y;

		slidingList = new List<BlockElementController>();

		CreateExteriorPieces(slideData);

		minSlidePos = new Vector2();

		lastSnappedContor = -1;
		snappingPositions = new List<Vector2> ();

		// snapping distance between the initial pos and the last pos
		switch (value.type)
		{
		case SlideDirection.Vertical:
			// Because row 1 is drawn at the top, the last row has the lowest y and row 1 the
			// highest, so min and max hold the bottom and top ends of the column.
			minSlidePos = new Vector2(value.boardPos.x, rows);
			maxSlidePos = new Vector2(value.boardPos.x, 1);

			if (USE_SNAPPING)
			{
				for (int i = 1; i <= rows; ++i)
				{
					snappingPositions.Add(elementsDict[new Vector2(value.boardPos.x, i)].transform.localPosition);
				}
			}

			break;

		case SlideDirection.Horizontal:
			// For rows, the last column has the highest x and column 1 the lowest, so Slide's
			// horizontal comparisons are reversed.
			minSlidePos = new Vector2(columns, value.boardPos.y);
			maxSlidePos = new Vector2(1, value.boardPos.y);

			if (USE_SNAPPING)
			{
				for (int i = 1; i <= columns; ++i)
				{
					snappingPositions.Add(elementsDict[new Vector2(i, value.boardPos.y)].transform.localPosition);
				}
			}

			break;
		}

		// Both ends are looked up after CreateExteriorPieces; its copies sit at out-of-board keys,
		// so these keys still find on-board cells.
		minSlidePos = elementsDict[minSlidePos].transform.localPosition;
		maxSlidePos = elementsDict[maxSlidePos].transform.localPosition;

		isSliding = true;

		// eliminate neighbours 
		foreach (BlockElementController control in slidingList)
		{
			if (control.GetData().level != 0)
			{
				// Neighbours are copied into an array so the loop walks a fixed snapshot while
				// links are removed.
				BlockData[] neighbours = new BlockData[control.GetNeighbours().Count];
				control.GetNeighbours().CopyTo(neighbours);

				for (int i = 0; i < neighbours.Length; ++i)
				{
					BlockData data = neighbours[i];			
					if (elementsDict.ContainsKey(data.position))
					{
						BlockElementController controller = elementsDict[data.position];
						if (!slidingList.Contains(controller) && control.GetData().level == controller.GetData().level)
						{
							controller.RemoveNeighbour(control.GetData(), true);
							control.RemoveNeighbour(controller.GetData(), false);
						}
					}
				}
			}
		}

		// add each other block data in the sliding list as a neighbour
		for (int i = 0; i < slidingList.Count; ++i)
		{
			BlockElementController blockControl = slidingList[i];

			foreach (BlockElementController control in slidingList)
			{
				if (control == blockControl)
				{
					continue;
				}

				BlockData data = control.slidingBlockData.GetCopy();

				switch (value.type)
				{
				case SlideDirection.Vertical:
					if (data.y - blockControl.slidingBlockData.y == 1 || blockControl.slidingBlockData.y - data.y == 1)
					{
						blockControl.AddNeighbour(data, false);
					}

					break;

				case SlideDirection.Horizontal:
					if (data.x - blockControl.slidingBlockData.x == 1 || blockControl.slidingBlockData.x - data.x == 1)
					{
						blockControl.AddNeighbour(data, false);
					}
					break;
				}
			}
		}

		// update transparencies
		foreach (BlockElementController control in slidingList)
		{
			control.CheckNeighbours();
		}

		ActionManager.OnSlideStarted();
	}
	
	// create the exterior pieces
	protected void CreateExteriorPieces(SlideData slideData)
	{
		// slideDirectionCount is the length of the line, slideDirectionIndex its fixed coordinate
		// (column for vertical, row for horizontal), and sortingDirectionIndex the touched block's
		// place along it.
		float slideDirectionCount = rows;
		float slideDirectionIndex = 0f;
		float sortingDirectionIndex = 0f;

		switch (slideData.type)
		{
		case SlideDirection.Vertical:
			slideDirectionCount = rows;
			slideDirectionIndex = slideData.boardPos.x;
			sortingDirectionIndex = slideData.boardPos.y;
			break;

		case SlideDirection.Horizontal:
			slideDirectionCount = columns;
			slideDirectionIndex = slideData.boardPos.y;
			sortingDirectionIndex = slideData.boardPos.x;
			break;
		}

		// The touched block joins the slide first; copies of it are then placed a full line length
		// before and after it.
		elementsDict[slideData.boardPos].slidingBlockData = elementsDict[slideData.boardPos].GetData ().GetCopy ();
		elementsDict[slideData.boardPos].isSliding = true;
		slidingList.Add(elementsDict[slideData.boardPos]);

		// create a piece on the minus of the rows/columns
		BlockData newExteriorBeforeData = elementsDict[slideData.boardPos].GetData().GetCopy();

		switch (slideData.type)
		{
		case SlideDirection.Vertical:
			newExteriorBeforeData.y -= rows;
			break;

		case SlideDirection.Horizontal:
			newExteriorBeforeData.x -= columns;
			break;
		}
		
		BlockElementController newExteriorBeforeControl = CreateEmptyElement(newExteriorBeforeData.position, true);
		newExteriorBeforeControl.SetData(newExteriorBeforeData.GetCopy());
		newExteriorBeforeControl.slidingBlockData = newExteriorBeforeData.GetCopy();
		newExteriorBeforeControl.isSliding = true;
		// Exterior copies of the touched block are PASSIVE; copies of other cells become PASSIVE
		// only when their source is non-empty.
		newExteriorBeforeControl.SetState(BlockElementState.PASSIVE);
		slidingList.Add(newExteriorBeforeControl);
		
		// create a piece on the positive of the rows/columns
		BlockData newExteriorAfterData = elementsDict[slideData.boardPos].GetData().GetCopy();

		switch (slideData.type)
		{
		case SlideDirection.Vertical:
			newExteriorAfterData.y += rows;
			break;

		case SlideDirection.Horizontal:
			newExteriorAfterData.x += columns;
			break;
		}
		
		BlockElementController newExteriorAfterControl = CreateEmptyElement(newExteriorAfterData.position, true);
		newExteriorAfterControl.SetData(newExteriorAfterData.GetCopy());
		newExteriorAfterControl.slidingBlockData = newExteriorAfterData.GetCopy();
		newExteriorAfterControl.isSliding = true;
		newExteriorAfterControl.SetState(BlockElementState.PASSIVE);
		slidingList.Add(newExteriorAfterControl);

		// Cells before the touched one are copied past the far end, and cells after it before the
		// near end. With 5 rows and the touched block at row 3: row 1 goes to 6, row 2 to 7, row 4
		// to -1 and row 5 to 0; with the touched copies at -2 and 8, the line covers -2..8 without
		// gaps.
		for (int i = 1; i <= slideDirectionCount; i++)
		{		
			if (i == sortingDirectionIndex)
			{
				continue;
			}
			
			// the boardPos of the main block we want to copy
			Vector2 currentBoardPos = new Vector2();
			// the boardPos of the neighbour on which we want to copy
			Vector2 newBoardPos = new Vector2();
			float newPos = i; // the coordinate that we want to change from the current boardPos

			
			switch (slideData.type)
			{
			case SlideDirection.Vertical: // search on the Y direction

				// set the new position of the element

				if (i < sortingDirectionIndex)
				{
					newPos = rows + i;
				}
				else if (i > sortingDirectionIndex)
				{
					newPos = i - rows;
				}

				currentBoardPos = new Vector2(slideDirectionIndex, i);
				newBoardPos = new Vector2(slideDirectionIndex, newPos);

				break;

			case SlideDirection.Horizontal: // search on the X direction

				if (i < sortingDirectionIndex)
				{
					newPos = columns + i;
				}
				else if (i > sortingDirectionIndex)
				{
					newPos = i - columns;
				}

				currentBoardPos = new Vector2(i, slideDirectionIndex);
				newBoardPos = new Vector2(newPos, slideDirectionIndex);

				break;
			}
			
			BlockElementController elementController = elementsDict[currentBoardPos];
			
			BlockElementController newElementController = CreateEmptyElement(newBoardPos, true);
			// The copy's data keeps the source position, while its slidingBlockData gets the
			// shifted position; EndSlide derives final positions from slidingBlockData.
			newElementController.SetData(elementController.GetData().GetCopy());
			BlockData slidingData = elementController.GetData ().GetCopy ();
			slidingData.position = newBoardPos;
			newElementController.slidingBlockData = slidingData;


			elementController.slidingBlockData = elementController.GetData ().GetCopy ();

			if (elementController.GetData().level != 0)
			{
				newElementController.SetState(BlockElementState.PASSIVE);
			}

			elementController.isSliding = true;
			newElementController.isSliding = true;

			slidingList.Add(elementController);
			slidingList.Add(newElementController);
		}

		// Sorting by slidingBlockData along the axis keeps slidingList in line order for the
		// pairing in StartSlide.
		switch (slideData.type)
		{
		case SlideDirection.Vertical:
			slidingList.Sort (delegate(BlockElementController a, BlockElementController b) { return a.slidingBlockData.y.CompareTo (b.slidingBlockData.y); });
			break;
		
		case SlideDirection.Horizontal:
			slidingList.Sort (delegate(BlockElementController a, BlockElementController b) { return a.slidingBlockData.x.CompareTo (b.slidingBlockData.x); });
			break;
		}
	}
	
	public void Slide(SlideData value)
	{
		if (!isSliding)
		{
			return;
		}

		// A null element controller is the signal to finish: EndSlide is started instead of
		// moving.
		if (value.elementController == null)
		{
			StartCoroutine(EndSlide());
			return;
		}
		
		Vector2 currentPos = value.elementController.transform.localPosition;
		Vector2 newPos = new Vector2();
		
		Vector2 localDisplacement = value.userData.GetWorldDirection();

		float frustrumWidth = (Camera.main.orthographicSize / Screen.height * Screen.width);
		// The screen-space direction is turned into world units; adding the orthographic size and
		// half the visible width cancels the offset of the screen origin for a camera centred on
		// the world origin, so a zero screen delta maps to zero.
		localDisplacement = Camera.main.ScreenToWorldPoint(value.userData.GetDirection());
		localDisplacement.y += Camera.main.orthographicSize;
		localDisplacement.x += frustrumWidth;
		// Dividing by the board's scale turns world units into the board's local units, in which
		// element positions are stored.
		localDisplacement /= transform.localScale.x;

		newPos.x = currentPos.x + localDisplacement.x;
		newPos.y = currentPos.y + localDisplacement.y;

		if (USE_SNAPPING)
		{
			// check to see if we are at the last position again if not unsnap the current possible position
			if (lastSnappedContor != -1)
			{
				if (Vector2.Distance (newPos, snappingPositions [lastSnappedContor]) < UN_SNAP_DISTANCE && Vector2.Distance (value.userData.GetWorldPosition(), snappingPositions [lastSnappedContor]) < 0.5f) {
					localDisplacement.x = 0;
					localDisplacement.y = 0;
				} else {
					lastSnappedContor = -1;
				}
			}
		
			// search for the closest position to stick at it
			for (int i = 0; i < snappingPositions.Count; ++i)
			{
				Vector2 snappingPosition = snappingPositions [i];
				
				float distance = Vector2.Distance (newPos, snappingPosition);

				// Only snaps when no snap is held and the candidate differs from the last snapped
				// point, so the block does not re-stick to where it started or just left.
				if (distance < SNAP_DISTANCE && Vector2.Distance (snappingPosition, lastSnappedPos) != 0 && lastSnappedContor == -1) {
					newPos = snappingPosition;
					
					localDisplacement.x = newPos.x - currentPos.x;
					localDisplacement.y = newPos.y - currentPos.y;
					
					// Save last snap possition and snapping contor
					lastSnappedPos = new Vector2 ();
					lastSnappedPos.x = snappingPosition.x;
					lastSnappedPos.y = snappingPosition.y;

					lastSnappedContor = i;			
					break;
				}
			}
		}

		switch (value.type)
		{
		case SlideDirection.Vertical:
			// The touched block is clamped to the end cells of its line, so it never leaves the
			// board; the rows-long copies on each side keep the visible line filled at any clamp
			// position.
			if (newPos.y <= minSlidePos.y)
			{
				localDisplacement.y = minSlidePos.y - currentPos.y;
			}
			else if (newPos.y >= maxSlidePos.y)
			{
				localDisplacement.y = maxSlidePos.y - currentPos.y;
			}
			break;
			
		case SlideDirection.Horizontal:
			if (newPos.x >= minSlidePos.x)
			{
				localDisplacement.x = minSlidePos.x - currentPos.x;
			}
			else if (newPos.x <= maxSlidePos.x)
			{
				localDisplacement.x = maxSlidePos.x - currentPos.x;
			}
			break;
		}
		
		// Every element in the line moves by the same displacement along the slide axis only,
		// keeping their spacing intact.
		foreach (BlockElementController controller in slidingList)
		{
			Vector2 controllerLocalPosition = controller.transform.localPosition;
			switch (value.type)
			{
			case SlideDirection.Vertical:
				controllerLocalPosition.y += localDisplacement.y;
				break;
				
			case SlideDirection.Horizontal:
				controllerLocalPosition.x += localDisplacement.x;
				break;
			}

			controller.transform.localPosition = controllerLocalPosition;
		}
	}
	
	public IEnumerator EndSlide()
	{
		if (isSliding)
		{	
			BlockElementController controller = slideData.elementController;
			Vector2 exitSlidePos = controller.transform.localPosition;
			
			Vector2 newRealPos = exitSlidePos;
			Vector2 newBoardPos = controller.GetData().position;
			
			float newRealDistance = 10000;
			
			bool changedPosition = false;
			// get the closest real position that match the smallest distance
			foreach (Vector2 pos in realPosList)
			{
				// Linear scan for the on-board cell nearest the touched block's release position;
				// 10000 is a starting distance that any on-board cell beats.
				if (Vector2.Distance(exitSlidePos, pos) < newRealDistance)
				{
					newRealPos = pos;
					newBoardPos = boardPosDict[newRealPos];
					newRealDistance = Vector2.Distance(exitSlidePos, pos);
				}
			}
		
			// OnSlideFinished fires only when the touched block ends on a different cell; a drag
			// released back on its own cell does not report a finished slide.
			if (newBoardPos != controller.GetData().position)
			{
				changedPosition = true;
				ActionManager.OnSlideFinished();
			}
			
			Vector3 realPosDiff = Vector3.zero;
			Vector2 boardPosDiff = Vector2.zero;

			switch (slideData.type)
			{
			case SlideDirection.Vertical:
				realPosDiff.y = newRealPos.y - exitSlidePos.y;
				// boardPosDiff is the whole-cell shift of the line; with the block dragged from
				// row 2 to row 4 it is (0, 2).
				boardPosDiff.y = newBoardPos.y - controller.GetData().position.y;
				break;
				
			case SlideDirection.Horizontal:				
				realPosDiff.x = newRealPos.x - exitSlidePos.x;
				boardPosDiff.x = newBoardPos.x - controller.GetData().position.x;
				break;
			}			

			float afterSlideMoveDuration = 0;
			Vector3 endSlideDistance = new Vector3 ();

			// All elements moved together, so any element landing on the board gives the same
			// remaining offset to its target cell; the last one found is used for all.
			foreach (BlockElementController controllerLoop in slidingList)
			{
				Vector2 endBoardPos = controllerLoop.slidingBlockData.position + boardPosDiff;
				
				if (endBoardPos.x >= 1 && endBoardPos.x <= columns && endBoardPos.y >= 1 && endBoardPos.y <= rows)
				{
					endSlideDistance = realPosDict[endBoardPos] - controllerLoop.transform.localPosition;
				}
			}

			foreach (BlockElementController controllerLoop in slidingList)
			{
				Vector2 endBoardPos = controllerLoop.slidingBlockData.position + boardPosDiff;
				// Rotation example, 5 rows, touched at row 3, shift +2: the original at row 4 goes
				// to 6 and is destroyed below, while its copy at -1 lands on row 1, so every cell
				// moves down two with wrap-around.
				controllerLoop.GetData().position = endBoardPos;
				
				newRealPos = controllerLoop.transform.localPosition + endSlideDistance;
				afterSlideMoveDuration = Vector2.Distance(controllerLoop.transform.localPosition, newRealPos)/3;
				// Every move takes 0.1 s, which is also the wait before the cleanup below.
				afterSlideMoveDuration = 0.1f;

				controllerLoop.MoveToPositionAfterSlide(newRealPos, afterSlideMoveDuration);
			}

			PlayEndSlideSound ();
			yield return new WaitForSeconds(afterSlideMoveDuration);
			
			// destroy those that are not in the gameboard
			for (int i = 0; i < elementsList.Count; ++i)
			{
				BlockElementController remainingElement = elementsList[i];
				
				// Elements now outside the board are unregistered and destroyed, and --i keeps the
				// index on the element that shifted into this slot; the rest are re-keyed at their
				// new positions.
				if (remainingElement.GetData().position.x < 1 || remainingElement.GetData().position.x > columns || remainingElement.GetData().position.y < 1 || remainingElement.GetData().position.y > rows)
				{
					elementsDict.Remove(remainingElement.GetData().position);
					elementsList.Remove(remainingElement);
					remainingElement.gameObject.transform.parent = null;
					
					Destroy(remainingElement.gameObject);
					--i;
				}
				else
				{
					elementsDict[remainingElement.GetData().position] = remainingElement;
					remainingElement.isSliding = false;
				}
			}
			
			// State is cleared before CheckBoard so a new slide can begin; CheckBoard(true) then
			// relinks neighbours, runs the lose check and saves.
			slideData = null;
			isSliding = false;
			slidingList = new List<BlockElementController>();
			
			CheckBoard(true);

			yield return null;
		}
	}

	protected void PlayEndSlideSound()
	{
		// Stopping first restarts the clip on each slide end; it plays only when sound is enabled.
		GetComponent<AudioSource> ().Stop ();
		if (SoundModel.soundEnabled)
		{
			GetComponent<AudioSource>().Play();
		}
	}
#endregion
}
