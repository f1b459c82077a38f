using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the program as the start does, in a folder of its own, and reads and sets the board through the
/// game's own code.
/// </summary>
static class Game
{
	public static readonly int[] Empty = { 0, 0, 0, 0 };

	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "puzzle-tests-" + Guid.NewGuid().ToString("N"));

	/// <summary>What the game wrote to Unity's log since the last start.</summary>
	public static readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

	static Game()
	{
		Application.persistentDataPath = DataPath;
		Application.logMessageReceived += (message, stackTrace, type) => Log.Add(message);
	}

	/// <summary>The menu of a first start: no save, no player id, a fixed seed.</summary>
	public static Shell Start(bool touch = false, bool keepData = false)
	{
		if (!keepData && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		Directory.CreateDirectory(DataPath);
		SoundModel.soundEnabled = true;
		Log.Clear();
		UnityEngine.Random.InitState(3);
		var shell = new Shell(touch);
		shell.Start();
		return shell;
	}

	/// <summary>Play, then Start on the beta dialog: a new game, or the saved one.</summary>
	public static Shell Play(bool touch = false, bool keepData = false)
	{
		Shell shell = Start(touch, keepData);
		shell.Run("press Play");
		shell.Run("press Start");
		shell.Wait(2);
		return shell;
	}

	public static BlockElementController Cell(int column, int row) =>
		GameBoardController.GetInstance().GetBlockElementFromPosition(new Vector2(column, row));

	/// <summary>Sets the board row by row (0 empty, negative an obstacle of that level) and lets it settle.</summary>
	public static void SetBoard(Shell shell, params int[][] rows)
	{
		for (int r = 1; r <= rows.Length; r++)
			for (int c = 1; c <= rows[r - 1].Length; c++)
				Cell(c, r).SetData(new BlockData { level = 0, position = new Vector2(c, r) });
		for (int r = 1; r <= rows.Length; r++)
			for (int c = 1; c <= rows[r - 1].Length; c++)
			{
				int level = rows[r - 1][c - 1];
				Cell(c, r).SetData(new BlockData { level = Math.Abs(level), type = level < 0 ? BlockType.OBSTACLE : BlockType.STANDARD, position = new Vector2(c, r) });
			}
		GameBoardController.GetInstance().CheckBoard(false, true);
		shell.Wait(1);
	}

	public static void SetNext(BlockType type, int level) =>
		PipeLineController.ModifyCurrentBlockData(new BlockData { type = type, level = level });

	public static int[] Levels(int row) => Enumerable.Range(1, 4).Select(c => Cell(c, row).GetData().level).ToArray();

	public static string SaveFile => Path.Combine(DataPath, "PlayerData.gd");

	public static T Find<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);

	public static bool Shown(string dialog) => ((RectTransform)Find<AnimatingDialogController>(dialog).transform).anchorMin.y == 0;

	public static void NoErrors() => Assert.Empty(Host.Errors);
}
