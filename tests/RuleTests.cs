/*
 * Tests drive the game's rules through a scripted shell and read results back through static
 * models such as GameModel, SlideModel and BlockGenerationModel. Game.Play or Game.Start supplies
 * the shell, and Game.SetBoard lays out levels row by row: zero is an empty cell and a negative
 * number is an obstacle of that level. Tests set static values such as charge and spawn chances
 * directly, and most end with Game.NoErrors.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: merging, block levels, losing, charge and combo, colours, saving, sliding, feedback.</summary>
public class RuleTests
{
	[Fact]
	public void MergeTakesTheWholeLinkedGroupButNoObstacleAndComboFeedsTheCharge()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, new[] { 2, 2, 0, 0 }, new[] { -2, 2, 0, 0 }, new[] { 0, 0, 2, 0 }, new[] { 5, 5, 0, 0 });

		// Taps name the column, then the row. The tapped 2 links to the 2 on its right and the 2
		// below that, but not to the obstacle 2 or the diagonal 2 in row 3, so three blocks merge
		// into one 4.
		shell.Run("tap 1 1");
		Assert.Equal(new[] { 4, 0, 0, 0 }, Game.Levels(1));
		Assert.Equal(new[] { 2, 0, 0, 0 }, Game.Levels(2));
		Assert.Equal(BlockType.OBSTACLE, Game.Cell(1, 2).GetData().type);
		Assert.Equal(new[] { 0, 0, 2, 0 }, Game.Levels(3));
		// The first merge adds 4 to both the score and the charge.
		Assert.Equal(4, GameModel.gameSession.score);
		Assert.Equal(4, SlideModel.chargeValue);

		// Merging the two 5s raises the score from 4 to 9, makes this the second merge in a row,
		// and raises the charge only from 4 to 6.
		shell.Run("tap 2 4");
		Assert.Equal(new[] { 0, 6, 0, 0 }, Game.Levels(4));
		Assert.Equal(9, GameModel.gameSession.score);
		Assert.Equal(2, GameModel.gameSession.currentCombo);
		Assert.Equal(6, SlideModel.chargeValue);
		// The session level now equals the new highest block, 6.
		Assert.Equal(6, GameModel.gameSession.level);
		Assert.Equal(BlockElementState.PASSIVE, Game.Cell(2, 4).state);
		Game.NoErrors();
	}

	[Fact]
	public void NewBlocksStayInTheSessionsLevelRangeOnlyStandardOnesReuseAStrandedLevelAndRainbowsHaveNone()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, Game.Empty, Game.Empty, Game.Empty, Game.Empty);
		Assert.Equal(1, GameModel.gameSession.GetMinBlockLevel());
		Assert.Equal(6, GameModel.gameSession.GetMaxBlockLevel());
		// On an empty board the range is 1 to 6, and every drawn level stays below the maximum.
		Assert.All(Enumerable.Range(0, 200), i => Assert.InRange(BlockGenerationModel.GenerateRandomBlockLevel(), 1, 5));

		int[] full = { 20, 20, 20, 20 };
		// Fifteen 20s and one 2 move the range to 6 to 11. The stranded 2 lies below that range,
		// yet standard draws may still return it.
		Game.SetBoard(shell, full, full, full, new[] { 20, 20, 20, 2 });
		Assert.Equal(6, GameModel.gameSession.GetMinBlockLevel());
		Assert.Equal(11, GameModel.gameSession.GetMaxBlockLevel());
		int[] drawn = Enumerable.Range(0, 300).Select(i => BlockGenerationModel.GenerateRandomBlockLevel()).ToArray();
		Assert.All(drawn, l => Assert.True(l == 2 || (l >= 6 && l <= 10), "level " + l));
		Assert.Contains(2, drawn);
		Assert.Contains(10, drawn);

		// A maximum of 10 is what lets obstacles spawn.
		GameModel.gameSession.SetMaxBlockLevel(10);
		Assert.All(Enumerable.Range(0, 100), i =>
		{
			// The chance is set again in each pass because spawning an obstacle drops it to 0.
			BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE = 100;
			BlockData obstacle = BlockGenerationModel.GenerateRandomBlockData();
			Assert.Equal(BlockType.OBSTACLE, obstacle.type);
			Assert.InRange(obstacle.level, GameModel.gameSession.GetMinBlockLevel(), GameModel.gameSession.GetMaxBlockLevel() - 1);
		});
		GameModel.gameSession.SetMaxBlockLevel(100);
		BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE = 0;
		BlockGenerationModel.SPAWN_RAINBOW_PERCENT_CHANCE = 100;
		BlockData rainbow = BlockGenerationModel.GenerateRandomBlockData();
		// A rainbow has level -1.
		Assert.Equal((BlockType.RAINBOW, -1), (rainbow.type, rainbow.level));
		Game.NoErrors();
	}

	[Fact]
	public void ObstaclesSpawnFromLevelTenAndAtMostFourStandOnTheBoard()
	{
		Shell shell = Game.Play();
		// Three obstacles are on the board, one below the limit of four.
		Game.SetBoard(shell, new[] { -3, -3, -3, 0 }, Game.Empty, Game.Empty, Game.Empty);
		GameModel.gameSession.SetMaxBlockLevel(9);
		BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE = 100;
		BlockGenerationModel.SPAWN_RAINBOW_PERCENT_CHANCE = 0;
		// Below level 10 even a 100% obstacle chance yields a standard block.
		Assert.Equal(BlockType.STANDARD, BlockGenerationModel.GenerateRandomBlockType());

		GameModel.gameSession.SetMaxBlockLevel(10);
		Assert.Equal(BlockType.OBSTACLE, BlockGenerationModel.GenerateRandomBlockType());
		// Spawning an obstacle sets the chance to 0, and each standard draw after that raises it
		// by 1.
		Assert.Equal(0, BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE);
		Assert.Equal(BlockType.STANDARD, BlockGenerationModel.GenerateRandomBlockType());
		Assert.Equal(1, BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE);

		Game.SetBoard(shell, new[] { -3, -3, -3, -3 }, Game.Empty, Game.Empty, Game.Empty);
		BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE = 100;
		// With four obstacles standing, no more spawn.
		Assert.Equal(BlockType.STANDARD, BlockGenerationModel.GenerateRandomBlockType());
		Game.NoErrors();
	}

	[Fact]
	public void TheGameEndsOnlyWhenNothingCanMove()
	{
		Shell shell = Game.Play();
		int level = 20;
		// Every cell gets a different obstacle level from 20 to 35, so no two cells can merge.
		int[][] obstacles = Enumerable.Range(0, 4).Select(r => Enumerable.Range(0, 4).Select(c => -level++).ToArray()).ToArray();
		// A charge of 16 is the slide threshold shown in the charge test.
		SlideModel.chargeValue = 16;
		Game.SetBoard(shell, obstacles);
		// Sets the next block and the charge, runs the lose check, and reports whether the
		// game-over animation started.
		bool Ends(BlockType next, int nextLevel, float charge)
		{
			Game.SetNext(next, nextLevel);
			SlideModel.chargeValue = charge;
			GameBoardController.GetInstance().CheckLoseConditions();
			return GameStateManager.currentState == GameState.GAME_OVER_ANIMATION;
		}

		Assert.False(Ends(BlockType.STANDARD, 25, 0));
		Assert.False(Ends(BlockType.RAINBOW, 3, 0));
		// A charge of 16 allows a slide, so the game goes on.
		Assert.False(Ends(BlockType.STANDARD, 7, 16));

		// A single empty cell keeps the game alive.
		obstacles[3][3] = 0;
		SlideModel.chargeValue = 16;
		Game.SetBoard(shell, obstacles);
		Assert.False(Ends(BlockType.STANDARD, 7, 0));

		// Two adjacent standard 35s can merge.
		obstacles[3][3] = 35;
		obstacles[3][2] = 35;
		SlideModel.chargeValue = 16;
		Game.SetBoard(shell, obstacles);
		Assert.False(Ends(BlockType.STANDARD, 7, 0));

		obstacles[3][2] = -34;
		SlideModel.chargeValue = 16;
		Game.SetBoard(shell, obstacles);
		// With no empty cell, no merge, an obstacle as the next block and a charge of 15, which is
		// below 16, the game ends.
		Assert.True(Ends(BlockType.OBSTACLE, 7, 15));
		Game.NoErrors();
	}

	[Fact]
	public void ChargeIsClampedAndStagedAndAPlacedBlockResetsTheCombo()
	{
		Shell shell = Game.Play();
		SlideModel.ResetCharge();
		// 15 is below the threshold. 16 unlocks sliding at index 1, 47 is still index 2, and
		// adding 40 clamps the charge at 48, which is index 3.
		SlideModel.IncreaseCharge(15);
		Assert.False(SlideModel.CanSlide());
		Assert.Equal(0, SlideModel.GetChargeLevelIndex());
		SlideModel.IncreaseCharge(1);
		Assert.True(SlideModel.CanSlide());
		Assert.Equal(1, SlideModel.GetChargeLevelIndex());
		SlideModel.IncreaseCharge(31);
		Assert.Equal(2, SlideModel.GetChargeLevelIndex());
		SlideModel.IncreaseCharge(40);
		Assert.Equal(48, SlideModel.chargeValue);
		Assert.Equal(3, SlideModel.GetChargeLevelIndex());
		Assert.Equal(SlideModel.HexToColor("2ECC40"), SlideModel.GetChargeColor());
		SlideModel.chargeValue = 10;
		// Using charge from 10 leaves 0, never a negative value.
		SlideModel.UseCharge();
		Assert.Equal(0, SlideModel.chargeValue);

		GameModel.gameSession.IncreaseCombo(3);
		GameModel.gameSession.ResetCombo();
		GameModel.gameSession.IncreaseCombo(1);
		// maxCombo keeps the peak of 3 after the reset.
		Assert.Equal(3, GameModel.gameSession.maxCombo);
		GameStateManager.ChangeState(GameState.PREGAME);
		// In PREGAME a block fill leaves the combo alone, and in PLAYING it resets it to 0 and
		// shows "+0".
		ActionManager.OnBlockFill();
		Assert.Equal(1, GameModel.gameSession.currentCombo);
		GameStateManager.ChangeState(GameState.PLAYING);
		ActionManager.OnBlockFill();
		Assert.Equal(0, GameModel.gameSession.currentCombo);
		Assert.Equal("+0", Game.Find<TextMesh>("Combo").text);
		Game.NoErrors();
	}

	[Fact]
	public void ThePaletteWrapsAfterAHundredLevels()
	{
		// The palette has 100 entries, so 101 and 201 map back to level 1.
		Assert.Equal("007fff", ColorsModel.GetRawColorByLevel(1));
		Assert.Equal("0f0f0f", ColorsModel.GetRawColorByLevel(100));
		Assert.Equal("007fff", ColorsModel.GetRawColorByLevel(101));
		Assert.Equal("Azure", ColorsModel.GetBlockColorByLevel(201).fullName);
		// Level 0 has a white raw colour but no block colour.
		Assert.Equal("ffffff", ColorsModel.GetRawColorByLevel(0));
		Assert.Null(ColorsModel.GetBlockColorByLevel(0));
		// Hex is read as RRGGBBAA with an optional 0x prefix, so 80 in the last pair becomes an
		// alpha of 128/255.
		Assert.Equal(new Color(1, 128 / 255f, 0, 128 / 255f), ColorsModel.HexToColor("0xff800080"));
		Assert.Equal(new Color(1, 0x85 / 255f, 0x1b / 255f, 1), new BlockData { level = 5 }.GetUnityColor());
	}

	[Fact]
	public void ASavedSessionLoadsBackAndADeletedOneIsGone()
	{
		Game.Start();
		var session = new GameSessionData { score = 42, slideCharge = 20, level = 9 };
		session.blocksList = new System.Collections.Generic.List<BlockData> {
			new BlockData { level = 0, position = new Vector2(1, 1) },
			new BlockData { level = 7, type = BlockType.OBSTACLE, position = new Vector2(3, 4) } };
		session.pipelineList = new System.Collections.Generic.List<BlockData> { new BlockData { level = 2, type = BlockType.RAINBOW } };
		GameModel.gameSession = session;

		StorageManager.SaveGame();
		GameModel.ResetSession();
		// LoadGame returns true only when a save exists. It builds a new session object, not the
		// one that was saved.
		Assert.True(StorageManager.LoadGame());

		GameSessionData loaded = GameModel.gameSession;
		Assert.NotSame(session, loaded);
		Assert.Equal(new object[] { session.gameId, 42, 20f, 9 }, new object[] { loaded.gameId, loaded.score, loaded.slideCharge, loaded.level });
		BlockData highest = loaded.GetHighestLevelBlock();
		Assert.Equal((7, BlockType.OBSTACLE, new Vector2(3, 4)), (highest.level, highest.type, highest.position));
		// GetHighestLevelBlock returns a copy, not the stored block.
		Assert.NotSame(loaded.blocksList[1], highest);
		// The level-0 block counts as empty, so one block is full.
		Assert.Equal(1, loaded.GetFullBlocksCount());
		Assert.False(loaded.IsEmpty());
		Assert.Equal(BlockType.RAINBOW, loaded.pipelineList[0].type);

		StorageManager.DeleteSavedGame();
		Assert.False(StorageManager.LoadGame());
		Assert.True(new GameSessionData { blocksList = session.blocksList.Take(1).ToList() }.IsEmpty());
	}

	[Fact]
	public void SlidesWrapColumnsStopAtTheLineEndsAndNeedCharge()
	{
		Shell shell = Game.Play();
		Game.SetBoard(shell, new[] { 1, 5, 0, 0 }, new[] { 2, 6, 0, 0 }, new[] { 3, 7, 0, 0 }, new[] { 4, 8, 0, 0 });
		// Reads rows 1 to 4 of column c.
		int[] Column(int c) => Enumerable.Range(1, 4).Select(r => Game.Cell(c, r).GetData().level).ToArray();

		SlideModel.chargeValue = 48;
		// A drag of one row down shifts the whole column and wraps 4 to the top. It costs 16
		// charge, taking 48 to 32.
		shell.Run("drag 1 1 0 1");
		Assert.Equal(new[] { 4, 1, 2, 3 }, Column(1));
		Assert.Equal(new[] { 5, 6, 7, 8 }, Column(2));
		Assert.Equal(32, SlideModel.chargeValue);

		// A drag of 6 is cut to 3, the column length minus one. Shifting 5,6,7,8 down by 3 gives
		// 6,7,8,5.
		shell.Run("drag 2 1 0 6");
		Assert.Equal(new[] { 6, 7, 8, 5 }, Column(2));

		SlideModel.chargeValue = 15;
		// With 15 charge the drag does nothing and no charge is spent.
		shell.Run("drag 1 1 0 1");
		Assert.Equal(new[] { 4, 1, 2, 3 }, Column(1));
		Assert.Equal(15, SlideModel.chargeValue);
		Game.NoErrors();

		// A board of five rows and three columns: each line wraps by its own length.
		shell = Game.Start();
		// When the game scene loads, the board is reshaped to 5 rows and 3 columns before play
		// starts.
		UnityEngine.SceneManagement.SceneManager.Register("GameScene", 1, () =>
		{
			Scenes.BuildGameScene();
			var board = Object.FindObjectOfType<GameBoardController>();
			(board.rows, board.columns) = (5, 3);
		});
		shell.Run("press Play");
		shell.Run("press Start");
		shell.Wait(2);
		Game.SetBoard(shell, new[] { 1, 2, 3 }, new[] { 4, 0, 0 }, new[] { 7, 0, 0 }, new[] { 10, 0, 0 }, new[] { 13, 0, 0 });

		SlideModel.chargeValue = 32;
		// Shifting five rows down by 4 is the same as shifting up by 1.
		shell.Run("drag 1 1 0 4");
		Assert.Equal(new[] { 4, 7, 10, 13, 1 }, Enumerable.Range(1, 5).Select(r => Game.Cell(1, r).GetData().level));
		// Row 1 is now 4,2,3, and shifting it right by 2 gives 2,3,4.
		shell.Run("drag 1 1 2 0");
		Assert.Equal(new[] { 2, 3, 4 }, Enumerable.Range(1, 3).Select(c => Game.Cell(c, 1).GetData().level));
		// The board list holds all 15 cells.
		Assert.Equal(15, GameBoardController.GetInstance().GetBoardDataList().Count);
		Game.NoErrors();
	}

	[Fact]
	public void FeedbackWithAMessageAndNoNameIsStoredUnderAPlayerNumber()
	{
		Shell shell = Game.Play();
		shell.Run("press Feedback");
		shell.Run("type Message Hello");
		shell.Run("press Send");

		// The feedback is stored in the local database file under FeedbackPhase1.
		var stored = (JsonObject)JsonNode.Parse(File.ReadAllText(SimpleFirebaseUnity.Firebase.DatabaseFile("sample-game.firebaseio.example")))["FeedbackPhase1"];
		string key = Assert.Single(stored).Key;
		// With no name given, the key is "Player" followed by five digits, the first of them not
		// zero.
		Assert.Matches("^Player[1-9][0-9]{4}$", key);
		Assert.Equal("Hello", stored[key]["Feedback"].GetValue<string>());
		Game.NoErrors();
	}
}
