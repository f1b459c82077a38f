/*
 * Drives the game end to end through the test shell and checks one feature per test. Each test
 * opens a session with Game.Start or Game.Play; without keepData that deletes the temporary data
 * folder, and it always clears the log, turns sound on and seeds the random generator with 3. The
 * test then sends text commands such as tap, drag, press, type and swipe through Shell.Run, and
 * advances time with Wait or Frames. It reads the results straight from the game's static models
 * and controllers. Game.SetBoard and Game.SetNext fix the board and the next pipeline block before
 * each action, and all tests but the last finish with Game.NoErrors.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, run through the start's scenes and commands.</summary>
public class JobTests
{
	/// <summary>
	/// A new game fills eight of the 16 cells, with at most four obstacles. The pipeline then holds
	/// three data entries, while its transform has five children, so the two counts are checked
	/// separately.
	/// </summary>
	[Fact]
	public void NewGameFillsHalfTheBoardAndThePipeline()
	{
		Shell shell = Game.Play();

		// Reads all 16 cells, with columns and rows each running from 1 to 4.
		var cells = Enumerable.Range(1, 4).SelectMany(r => Enumerable.Range(1, 4).Select(c => Game.Cell(c, r).GetData())).ToList();
		Assert.Equal(8, cells.Count(d => d.level > 0));
		Assert.InRange(cells.Count(d => d.type == BlockType.OBSTACLE), 0, 4);
		Assert.Equal(3, PipeLineController.GetDataList().Count);
		Assert.Equal(5, UnityEngine.Object.FindObjectOfType<PipeLineController>().transform.childCount);
		Assert.Equal(GameState.PLAYING, GameStateManager.currentState);
		Assert.False(Game.Shown("BetaDialog"));
		string screen = shell.Screen();
		// The expected colour is looked up from the session's highest block, so the check holds
		// whatever levels the seeded start dealt.
		string top = ColorsModel.GetBlockColorByLevel(GameModel.gameSession.GetHighestLevelBlock().level).fullName;
		Assert.Contains("score: 0   combo: +0   top colour: " + top, screen);
		Game.NoErrors();
	}

	/// <summary>
	/// One level-2 block sits at (1,1), and a level-2 block is dropped beside it at (2,1).
	/// </summary>
	[Fact]
	public void PlacingTakesThePipelineBlockLinksNeighboursAndSaves()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, new[] { 2, 0, 0, 0 }, Game.Empty, Game.Empty, Game.Empty);
		Game.SetNext(BlockType.STANDARD, 2);
		// Kept so the test can confirm that the pipeline moves up by one: this second entry must
		// be the current one after the tap.
		BlockData second = PipeLineController.GetDataList()[1];
		// The combo starts at 3, so the later 0 shows that a plain placement resets it.
		GameModel.gameSession.IncreaseCombo(3);
		// With the save deleted, LoadGame can only succeed below if the placement wrote a new
		// file.
		File.Delete(Game.SaveFile);

		shell.Run("tap 2 1");

		Assert.Equal(2, Game.Cell(2, 1).GetData().level);
		// Equal levels side by side both turn ACTIVE. The link is shown only on the side facing
		// the neighbour, so (2,1) has its left link on and its right link off.
		Assert.Equal(BlockElementState.ACTIVE, Game.Cell(1, 1).state);
		Assert.Equal(BlockElementState.ACTIVE, Game.Cell(2, 1).state);
		Assert.True(Game.Cell(2, 1).leftLink.GetComponent<SpriteRenderer>().enabled);
		Assert.False(Game.Cell(2, 1).rightLink.GetComponent<SpriteRenderer>().enabled);
		Assert.Same(second, PipeLineController.GetDataList()[0]);
		Assert.Equal(3, PipeLineController.GetDataList().Count);
		Assert.Equal(0, GameModel.gameSession.currentCombo);
		Assert.True(StorageManager.LoadGame());
		Assert.Contains(GameModel.gameSession.blocksList, d => d.position == new Vector2(2, 1) && d.level == 2);
		Game.NoErrors();
	}

	/// <summary>
	/// Three linked level-4 blocks collapse into the tapped cell as one level-6 block and the other
	/// two cells empty. That single merge scores 8, adds one combo step and adds 4 to the slide
	/// charge.
	/// </summary>
	[Fact]
	public void TappingAnActiveBlockMergesItsGroup()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, new[] { 4, 4, 4, 0 }, Game.Empty, Game.Empty, Game.Empty);

		string screen = shell.Run("tap 1 1");

		Assert.Equal(new[] { 6, 0, 0, 0 }, Game.Levels(1));
		Assert.Equal(8, GameModel.gameSession.score);
		Assert.Equal(1, GameModel.gameSession.currentCombo);
		Assert.Equal(4, SlideModel.chargeValue);
		Assert.Contains("score: 8   combo: +1   top colour: Lime Green", screen);
		Game.NoErrors();
	}

	[Fact]
	public void RainbowTakesALevelAndAMatchingBlockFillsAnObstacle()
	{
		Shell shell = Game.Play();
		// The standard 5 at (2,2) stays PASSIVE even though an obstacle of the same level lies
		// next to it, so obstacles do not link.
		Game.SetBoard(shell, new[] { 4, -6, 0, 0 }, new[] { -5, 5, 0, 0 }, Game.Empty, Game.Empty);
		Assert.Equal(BlockElementState.PASSIVE, Game.Cell(2, 2).state);

		// With a rainbow next, tapping the level-4 block leaves the board unchanged. The
		// pipeline's current block becomes a standard level 4, copied from the tapped block, and
		// the rainbow's own level 9 is dropped.
		Game.SetNext(BlockType.RAINBOW, 9);
		shell.Run("tap 1 1");
		BlockData next = PipeLineController.GetCurrentBlockData();
		Assert.Equal(BlockType.STANDARD, next.type);
		Assert.Equal(4, next.level);
		Assert.Equal(new[] { 4, 6, 0, 0 }, Game.Levels(1));

		// A level-6 block tapped onto the level-6 obstacle turns that cell into a standard level-6
		// block.
		Game.SetNext(BlockType.STANDARD, 6);
		shell.Run("tap 2 1");
		Assert.Equal(BlockType.STANDARD, Game.Cell(2, 1).GetData().type);
		Assert.Equal(6, Game.Cell(2, 1).GetData().level);
		Game.NoErrors();
	}

	/// <summary>
	/// A charge of 16 lets a rightward drag from (1,1) turn row 1 by one cell, with the last block
	/// wrapping to the front: 1,2,3,4 becomes 4,1,2,3. The charge is used up. Moved data gets
	/// positions that match their new cells, and the board still lists 16 entries.
	/// </summary>
	[Fact]
	public void DraggingARowWithChargeWrapsItByWholeCells()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, new[] { 1, 2, 3, 4 }, Game.Empty, Game.Empty, Game.Empty);
		SlideModel.chargeValue = 16;

		shell.Run("drag 1 1 1 0");

		Assert.Equal(new[] { 4, 1, 2, 3 }, Game.Levels(1));
		Assert.Equal(0, SlideModel.chargeValue);
		Assert.Equal(new Vector2(2, 1), Game.Cell(2, 1).GetData().position);
		Assert.Equal(16, GameBoardController.GetInstance().GetBoardDataList().Count);
		Game.NoErrors();
	}

	[Fact]
	public void GameOverErasesTheBoardReportsTheScoreAndRestarts()
	{
		Shell shell = Game.Play();
		int level = 20;
		// Fills the board with obstacles in reading order, from -20 to -23 in row 1 up to -32 to
		// -35 in row 4. The post-increment hands each cell the next level.
		int[][] rows = Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(c => -level++).ToArray()).ToArray();
		// Empties (4,4) and drops level 35, so the one placement that follows fills the board and
		// ends the game.
		rows[3][3] = 0;
		Game.SetBoard(shell, rows);
		Game.SetNext(BlockType.STANDARD, 7);

		shell.Run("tap 4 4");
		shell.Wait(3);

		Assert.Equal(GameState.GAME_OVER, GameStateManager.currentState);
		Assert.All(Enumerable.Range(1, 4), r => Assert.Equal(Game.Empty, Game.Levels(r)));
		// Range(20, 15) covers levels 20 to 34, which sum to 405; adding the placed 7 gives 412.
		// Every erased block's level therefore counts toward the score.
		int score = Enumerable.Range(20, 15).Sum() + 7;
		Assert.Equal(score, GameModel.gameSession.score);
		Assert.True(Game.Shown("GameOverDialog"));
		Assert.Equal(score.ToString(), Game.Find<Text>("Score").text);
		// The level shown, 34, is the highest on the board, and the colour name and value are
		// checked for that level.
		Assert.Equal("34", Game.Find<Text>("Level").text);
		Assert.Equal("Persian Blue", Game.Find<Text>("ColorName").text);
		Assert.Equal("#1c39bb", Game.Find<Text>("ColorValue").text);
		Assert.False(File.Exists(Game.SaveFile));
		// The game report is read back from the local file that Firebase.DatabaseFile names for
		// FirebaseModel.URL. It is keyed by the beta, the player id and the game id.
		var database = JsonNode.Parse(File.ReadAllText(SimpleFirebaseUnity.Firebase.DatabaseFile(FirebaseModel.URL)));
		JsonNode game = database["OpenBeta1"]["PlayerID-" + PlayerIdModel.GetPlayerID()]["Game-" + GameModel.gameSession.gameId];
		Assert.Equal(score, (int)game["Score"].GetValue<double>());
		Assert.InRange(game["Average FPS"].GetValue<double>(), 20, 40);
		Assert.Contains(Game.Log, l => l.StartsWith("Analytics event GameSessionData") && l.Contains("Score=" + score));

		// PlayAgain returns to the beta dialog. Start then deals a fresh board of eight blocks
		// with the score back at 0.
		shell.Run("press PlayAgain");
		Assert.True(Game.Shown("BetaDialog"));
		shell.Run("press Start");
		shell.Wait(2);
		Assert.Equal(8, Enumerable.Range(1, 4).Sum(r => Game.Levels(r).Count(l => l > 0)));
		Assert.Equal(0, GameModel.gameSession.score);
		Game.NoErrors();
	}

	[Fact]
	public void ANewStartContinuesTheSavedGame()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, new[] { 3, 3, 0, 0 }, new[] { 0, 0, 0, 5 }, Game.Empty, Game.Empty);
		Game.SetNext(BlockType.STANDARD, 3);
		// A third level-3 block links the first three cells of row 1. Tapping (1,1) then merges
		// them into a level-5 block worth 6 points.
		shell.Run("tap 3 1");
		// The charge is set before the merge, so the value kept below is whatever the merge made
		// of 20, and it must survive the restart.
		SlideModel.chargeValue = 20;
		shell.Run("tap 1 1");
		int[][] board = Enumerable.Range(1, 4).Select(Game.Levels).ToArray();
		int[] pipeline = PipeLineController.GetDataList().Select(d => d.level).ToArray();
		float charge = SlideModel.chargeValue;

		// keepData leaves the save file in place, so Start on the beta dialog loads the saved game
		// instead of dealing a new one.
		Game.Play(keepData: true);

		Assert.Equal(board, Enumerable.Range(1, 4).Select(Game.Levels).ToArray());
		Assert.Equal(new[] { 5, 0, 0, 0 }, Game.Levels(1));
		Assert.Equal(pipeline, PipeLineController.GetDataList().Select(d => d.level).ToArray());
		Assert.Equal(charge, SlideModel.chargeValue);
		Assert.Equal(6, GameModel.gameSession.score);
		// In play the score is a TextMesh named Score, whereas the game-over dialog uses a UI Text
		// of the same name.
		Assert.Equal("6", Game.Find<TextMesh>("Score").text);
		Game.NoErrors();
	}

	[Fact]
	public void PauseIgnoresTapsAndSoundMutesTheBlocks()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, Game.Empty, Game.Empty, Game.Empty, Game.Empty);
		var heard = new System.Collections.Generic.List<GameState>();
		GameStateMethod once = null;
		// This listener removes itself while PAUSE is being announced. record is added after it,
		// so finding exactly one PAUSE in heard shows the removal neither skips nor repeats the
		// next listener.
		once = state => GameStateManager.RemoveListener(once, "PAUSE");
		GameStateMethod record = heard.Add;
		GameStateManager.AddListener(once, "PAUSE");
		GameStateManager.AddListener(record, "PAUSE");

		shell.Run("press Pause");
		Assert.Equal(GameState.PAUSE, GameStateManager.currentState);
		GameStateManager.RemoveListener(record);
		Assert.Equal(new[] { GameState.PAUSE }, heard);
		// While paused, a tap on the empty cell places nothing.
		shell.Run("tap 1 1");
		Assert.Equal(0, Game.Cell(1, 1).GetData().level);

		// Sound starts on, as set by Game.Start, so this toggle turns it off. The play count is
		// read before the tap, so any sound from the fill would show up as an increase.
		shell.Run("toggle Sound");
		shell.Run("press Resume");
		int played = Game.Cell(1, 1).OnFillAudio.playCount;
		Assert.Equal(GameState.PLAYING, GameStateManager.currentState);
		Assert.False(Game.Shown("GameMenuDialog"));
		shell.Run("tap 1 1");

		Assert.NotEqual(0, Game.Cell(1, 1).GetData().level);
		Assert.False(SoundModel.soundEnabled);
		Assert.Equal(played, Game.Cell(1, 1).OnFillAudio.playCount);
		Game.NoErrors();
	}

	[Fact]
	public void FeedbackIsStoredUnderTheNameAndTheDialogCloses()
	{
		Shell shell = Game.Play();
		// This is the feedback database's local file, and it must not exist until a valid send.
		string database = SimpleFirebaseUnity.Firebase.DatabaseFile("sample-game.firebaseio.example");

		shell.Run("press Feedback");
		// Sending with both fields empty only sets the status text and writes no file.
		shell.Run("press Send");
		Assert.Equal("Please include either your name or a feedback message", Game.Find<Text>("Status").text);
		Assert.False(File.Exists(database));

		shell.Run("type Name Ann");
		shell.Run("type Message Nice colours");
		shell.Run("press Send");
		// Lets half a second of game time pass before the file is read.
		shell.Wait(0.5f);

		JsonNode stored = JsonNode.Parse(File.ReadAllText(database))["FeedbackPhase1"]["Ann"];
		Assert.Equal("Nice colours", stored["Feedback"].GetValue<string>());
		Assert.Equal(SystemInfo.deviceName, stored["Device Name"].GetValue<string>());
		Assert.False(Game.Shown("FeedbackDialog"));
		Assert.Equal(GameState.PLAYING, GameStateManager.currentState);
		Game.NoErrors();
	}

	[Fact]
	public void TutorialShowsOneStepAtATimeWithItsButtons()
	{
		Shell shell = Game.Play();
		// Names come out in the array's fixed order, not the dialog's order, and only for
		// components whose parent is TutorialDialog. The first step shows Close and Next, the
		// middle step Previous and Next, and the last step Previous and Finish.
		string Visible() => string.Join(" ", new[] { "Step1", "Step2", "Step3", "Close", "Previous", "Next", "Finish" }
			.Where(n => UnityEngine.Object.FindObjectsOfType<Component>().Any(c => c.name == n && c.transform.parent.name == "TutorialDialog")));

		shell.Run("press Help");
		Assert.True(Game.Shown("TutorialDialog"));
		Assert.Equal("Step1 Close Next", Visible());
		shell.Run("press Next");
		Assert.Equal("Step2 Previous Next", Visible());
		shell.Run("press Previous");
		Assert.Equal("Step1 Close Next", Visible());
		shell.Run("press Next");
		shell.Run("press Next");
		Assert.Equal("Step3 Previous Finish", Visible());
		shell.Run("press Finish");
		Assert.False(Game.Shown("TutorialDialog"));
		Game.NoErrors();
	}

	[Fact]
	public void MenuCarouselSnapsAndWrapsAndScenesSwitch()
	{
		Shell shell = Game.Start();
		// Picks the carousel panel whose world x is closest to 0, which is the one snapped into
		// the middle.
		RectTransform Nearest() => UnityEngine.Object.FindObjectsOfType<LayoutElement>().Select(p => (RectTransform)p.transform)
			.OrderBy(p => Mathf.Abs(p.position.x)).First();

		shell.Run("swipe -500");
		Assert.Equal("Colours", Nearest().name);
		Assert.InRange(Nearest().position.x, -2, 2);

		shell.Run("swipe -900");
		Assert.Equal("Credits", Nearest().name);
		// Classic sits at about x 800, to the right of the centred Credits, so the strip has
		// wrapped round instead of running out.
		Assert.InRange(Game.Find<RectTransform>("Classic").position.x, 799, 801);

		shell.Run("press Play");
		// The scene names come from GetActiveScene, which changes only once the pending load has
		// run.
		Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		shell.Run("press Menu");
		Assert.Equal("MenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Game.NoErrors();
	}

	[Fact]
	public void PurchasesAreDeclinedAndRestoreDependsOnThePlatform()
	{
		Shell shell = Game.Play();
		shell.Run("press Menu");

		// Without an approval the purchase fails with PaymentDeclined. After ApproveNextPurchase,
		// the same button passes.
		shell.Run("press BuyEUPack");
		Assert.Contains("OnPurchaseFailed: Error = PaymentDeclined On Id = PlaceHolder_id", Game.Log);
		UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase();
		shell.Run("press BuyEUPack");
		Assert.Contains("ProcessPurchase: PASS. Product: 'PlaceHolder_id'", Game.Log);

		// Restore is refused on the default LinuxPlayer platform and goes ahead once the platform
		// is set to IPhonePlayer.
		shell.Run("press Restore");
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Game.Log);

		Application.platform = RuntimePlatform.IPhonePlayer;
		shell.Run("press Restore");
		Assert.Contains(Game.Log, l => l.StartsWith("RestorePurchases continuing: True"));
		Game.NoErrors();
	}

	[Fact]
	public void SocialManagerCallsAnswerThroughItsHandler()
	{
		Shell shell = Game.Start();
		// Reads the private static field by reflection on each call, so every check sees its
		// latest value.
		string LastResponse() => (string)typeof(SocialManager).GetField("LastResponse", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		SocialManager.Init();
		// Each call is given frames to run before its marker is looked for in the response.
		shell.Frames(1);
		Assert.Contains("OnInitComplete", LastResponse());

		SocialManager.FBLogin();
		shell.Frames(1);
		Assert.True(SocialManager.IsLoggedIn);
		Assert.Contains("public_profile,email,user_friends", LastResponse());

		SocialManager.FBLogout();
		Assert.False(SocialManager.IsLoggedIn);

		// The cancelled dialog makes this login-then-share end in Cancelled. The plain FBLogin
		// after it is then checked for login_read.
		Facebook.Unity.FB.CancelNextDialog();
		SocialManager.FBLoginThenFeedShare();
		shell.Frames(1);
		Assert.Contains("Cancelled", LastResponse());
		SocialManager.FBLogin();
		shell.Frames(2);
		Assert.Contains("login_read", LastResponse());

		SocialManager.FBLoginThenFeedShare();
		shell.Frames(2);
		Assert.Contains("feed_share", LastResponse());
		Assert.Contains("Tap to Play", LastResponse());

		SocialManager.FBShareLink(true);
		shell.Frames(1);
		Assert.Contains("share_link", LastResponse());

		SocialManager.AppInvite(true);
		shell.Frames(1);
		Assert.Contains("app_invite", LastResponse());
		Game.NoErrors();
	}

	[Fact]
	public void TouchesTapDragAndMakeGestures()
	{
		Shell shell = Game.Play(touch: true);
		Game.SetBoard(shell, new[] { 1, 2, 3, 4 }, Game.Empty, Game.Empty, Game.Empty);
		// In touch mode a single tap on an empty cell places the next block, here level 9 at
		// (1,2).
		Game.SetNext(BlockType.STANDARD, 9);

		shell.Run("tap 1 2");
		Assert.Equal(9, Game.Cell(1, 2).GetData().level);

		SlideModel.chargeValue = 16;
		// Dragging left from (4,1) with a charge of 16 turns row 1 the other way: 1,2,3,4 becomes
		// 2,3,4,1.
		shell.Run("drag 4 1 -1 0");
		Assert.Equal(new[] { 2, 3, 4, 1 }, Game.Levels(1));

		var gestures = new System.Collections.Generic.List<string>();
		UserInputManager.AddListener(TouchInput.DOUBLE_MOVE_PARALLEL, data => gestures.Add(data.type));
		UserInputManager.AddListener(TouchInput.ZOOM_IN, data => gestures.Add(data.type));
		// Puts fingers 1 and 2 at (x1, x1) and (x2, x2) in the given phase and runs one frame, so
		// each call is one frame of a two-finger gesture.
		void Fingers(TouchPhase phase, float x1, float x2)
		{
			Input.SetTouches(new Touch { fingerId = 1, phase = phase, position = new Vector2(x1, x1) },
				new Touch { fingerId = 2, phase = phase, position = new Vector2(x2, x2) });
			shell.Frames(1);
		}
		// Both fingers move by (50, 50) a frame and stay 200 apart on each axis, which counts only
		// as a parallel move.
		Fingers(TouchPhase.Began, 300, 500);
		Fingers(TouchPhase.Moved, 350, 550);
		Fingers(TouchPhase.Moved, 400, 600);
		Assert.Equal(new[] { TouchInput.DOUBLE_MOVE_PARALLEL }, gestures.Distinct());
		// Finger 1 now moves back while finger 2 moves on, so the gap grows from 200 to 300 to 400
		// on each axis and raises ZOOM_IN.
		Fingers(TouchPhase.Moved, 350, 650);
		Fingers(TouchPhase.Moved, 300, 700);
		Assert.Contains(TouchInput.ZOOM_IN, gestures);
		Fingers(TouchPhase.Ended, 300, 700);

		gestures.Clear();
		UserInputManager.AddListener(TouchInput.DOUBLE_FINGER_TAP, data => gestures.Add(data.type));
		// Pressing and lifting at the same spots with no move must give exactly one
		// DOUBLE_FINGER_TAP. The parallel and zoom listeners added above must stay silent.
		Fingers(TouchPhase.Began, 300, 500);
		Fingers(TouchPhase.Ended, 300, 500);
		Assert.Equal(new[] { TouchInput.DOUBLE_FINGER_TAP }, gestures);
		// SetTouches with no arguments leaves no finger down.
		Input.SetTouches();
		Game.NoErrors();
	}

	[Fact]
	public void MouseEventsAndTheInputLoggers()
	{
		Shell shell = Game.Play();
		var events = new System.Collections.Generic.List<string>();
		InputMethod once = null;
		// Removes itself on the first left press. It is registered before the recorders, so that
		// first press must still reach them while the list changes.
		once = data => UserInputManager.RemoveListener(MouseInput.BUTTON_DOWN_LEFT, once);
		UserInputManager.AddListener(MouseInput.BUTTON_DOWN_LEFT, once);
		foreach (string input in MouseInput.MOUSE_INPUT_LIST) UserInputManager.AddListener(input, data => events.Add(data.type));
		var logger = new GameObject("MouseLogger").AddComponent<TestMouseInputScript>();
		foreach (string input in new[] { MouseInput.BUTTON_DOWN_LEFT, MouseInput.BUTTON_CLICK_LEFT, MouseInput.BUTTON_MOVE_LEFT })
			UserInputManager.AddListener(input, logger.onMouseHandler);

		// The screen point of cell (1,1), where each button is pressed, moved 5 pixels and
		// released, one frame per step.
		Vector3 cell = Camera.main.WorldToScreenPoint(Game.Cell(1, 1).transform.position);
		foreach (int button in new[] { 0, 1 })
		{
			Input.mousePosition = cell;
			Input.SetMouseButton(button, true);
			shell.Frames(1);
			Input.mousePosition = cell + new Vector3(5, 0, 0);
			shell.Frames(1);
			Input.SetMouseButton(button, false);
			shell.Frames(1);
		}

		// Each button gives down, move, up and click in that order, so the 5-pixel move between
		// press and release still ends in a click.
		Assert.Equal(new[] { "MOUSE_DOWN_LEFT", "MOUSE_LEFT_BUTTON_MOVE", "MOUSE_UP_LEFT", "MOUSE_CLICK_LEFT",
			"MOUSE_DOWN_RIGHT", "MOUSE_RIGHT_BUTTON_MOVE", "MOUSE_UP_RIGHT", "MOUSE_CLICK_RIGHT" }, events);
		Assert.Contains(Game.Log, l => l.StartsWith("MOUSE DOWN: "));
		Assert.Contains(Game.Log, l => l.StartsWith("MOUSE MOVE: "));
		Assert.Contains(Game.Log, l => l.StartsWith("MOUSE CLICK: "));

		// This second start clears the log, so only the touch messages are counted below.
		shell = Game.Play(touch: true);
		var target = new GameObject("TouchLogger");
		target.AddComponent<BoxCollider2D>();
		target.AddComponent<TestTouchInputScript>();
		shell.Frames(1);
		// The first click, at world (0, 8) with the collider still at the origin, logs only a tap.
		// After the object moves under that point, the same click logs a touch down and then a
		// tap.
		shell.Click(Camera.main.WorldToScreenPoint(Vector3.zero + new Vector3(0, 8, 0)));
		target.transform.position = new Vector3(0, 8, 0);
		shell.Click(Camera.main.WorldToScreenPoint(target.transform.position));
		Assert.Equal(new[] { "WE HAVE TOUCH TAP: 0", "WE HAVE TOUCH DOWN: 0", "WE HAVE TOUCH TAP: 0" }, Game.Log.Where(l => l.StartsWith("WE HAVE")));
		Game.NoErrors();
	}

	[Fact]
	public void TimeFabricEasesTheTimeScaleAndPlaysItsSounds()
	{
		Shell shell = Game.Play();
		var fabric = new GameObject("TimeFabric").AddComponent<TimeFabric>();
		fabric.SlowTimeAudio = fabric.gameObject.AddComponent<AudioSource>();
		fabric.RevertTimeAudio = new GameObject("Revert").AddComponent<AudioSource>();

		TimeFabric.ModifyTime(TimeFabric.SLOWMODE, TimeFabric.SLOWMODE_DURATION);
		shell.Frames(2);
		// Two frames in, the scale must lie between 0.11 and 0.99, on its way down from 1 rather
		// than jumped to its target.
		Assert.InRange(Time.timeScale, 0.11f, 0.99f);
		Assert.True(fabric.SlowTimeAudio.isPlaying);
		shell.Frames(30);
		Assert.Equal(TimeFabric.SLOWMODE, Time.timeScale, 3);
		// fixedDeltaTime follows the scale as SLOWMODE times TimeFabric.DeltaTime.
		Assert.Equal(TimeFabric.SLOWMODE * TimeFabric.DeltaTime, Time.fixedDeltaTime, 4);

		TimeFabric.ModifyTime(TimeFabric.NORMAL, TimeFabric.REVERTTIME_DURATION);
		shell.Frames(30);
		Assert.Equal(1, Time.timeScale, 3);
		Assert.False(fabric.SlowTimeAudio.isPlaying);
		Assert.True(fabric.RevertTimeAudio.isPlaying);

		// ModifyTimeAfter waits 0.1 s before easing, and six frames later the scale must be
		// partway again.
		TimeFabric.ModifyTimeAfter(TimeFabric.SLOWMODE, 0.1f, TimeFabric.SLOWMODE_DURATION);
		shell.Frames(6);
		Assert.InRange(Time.timeScale, 0.11f, 0.99f);
		TimeFabric.ModifyTime(TimeFabric.NORMAL);
		Game.NoErrors();
	}

	[Fact]
	public void LayoutSizesTheUiFromTheBoard()
	{
		Shell shell = Game.Play();
		// The board width is 95% of 1080, which is 1026. That gives ScoreUI a width of 1026 / 3.8
		// = 270 and x positions of ±0.37 × 1026 = ±379.62. The charger comes to 410.4 by 102.6,
		// all checked to one decimal.
		float board = 1080 * 0.95f;

		Assert.Equal(board / 3.8f, Game.Find<RectTransform>("ScoreUI").sizeDelta.x, 1);
		Assert.Equal(-board * 0.37f, Game.Find<RectTransform>("ScoreUI").localPosition.x, 1);
		Assert.Equal(board * 0.37f, Game.Find<RectTransform>("ComboUI").localPosition.x, 1);
		Assert.Equal(board, Game.Find<RectTransform>("GameOverlayMask").sizeDelta.x, 1);
		Assert.Equal(board * 0.4f, Game.Find<RectTransform>("SlideCharger").sizeDelta.x, 1);
		Assert.Equal(board * 0.4f / 4, Game.Find<RectTransform>("SlideCharger").sizeDelta.y, 1);
		Game.NoErrors();
	}

	[Fact]
	public void BlockHolderMakesABlockAndKeepsItAtItsPosition()
	{
		Shell shell = Game.Play();
		var holder = new GameObject("BlockHolder").AddComponent<BlockHolderController>();
		holder.boardPosition = new Vector2(3, 2);

		// The data's own position (9, 9) is overridden: the block takes the holder's boardPosition
		// (3, 2) and sits at the holder's origin with z -2.
		holder.CreateElement(new BlockData { level = 7, position = new Vector2(9, 9) }, false);
		shell.Frames(10);

		BlockElementController block = holder.GetBlockElement();
		Assert.Same(holder.transform, block.transform.parent);
		Assert.Equal(new Vector3(0, 0, -2), block.transform.localPosition);
		Assert.Equal(new Vector2(3, 2), holder.GetBlockData().position);
		Assert.Equal("passive", block.backgroundSprite.sprite.name);
		Assert.Equal(ColorsModel.GetColorByLevel(7), block.backgroundSprite.color);

		// Moving the holder rewrites the held block's data position as well.
		holder.SetBoardPos(new Vector2(1, 4));
		Assert.Equal(new Vector2(1, 4), block.GetData().position);
		Game.NoErrors();
	}

	[Fact]
	public void PlayerIdIsMadeOnceAndKept()
	{
		Game.Start();
		int id = PlayerIdModel.GetPlayerID();
		// The id lies from 10000 to 99998. The second start keeps the data folder, so the same id
		// must come back and be found in the PlayerPrefs.txt written there.
		Assert.InRange(id, 10000, 99998);

		Game.Start(keepData: true);
		Assert.Equal(id, PlayerIdModel.GetPlayerID());
		Assert.Contains("PlayerID=" + id, File.ReadAllText(Path.Combine(Game.DataPath, "PlayerPrefs.txt")));
	}
}
