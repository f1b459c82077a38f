// The host's part at play time: runs frames at Application.targetFrameRate, feeds the pointer or the
// touches for each command, and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each command is fed as single frames of input, then about a second more of frames runs before
/// the screen is printed as text.
/// </summary>
public class Shell
{
	/// <summary>
	/// True gives one-finger touches and the Android platform. False gives the left mouse button
	/// and LinuxPlayer.
	/// </summary>
	public bool Touch { get; }

	public Shell(bool touch = false)
	{
		Touch = touch;
	}

	/// <summary>Loads the first scene of the build and runs a second of frames.</summary>
	public void Start()
	{
		Host.Reset();
		// The platform is set before scenes are registered and loaded, so any component that reads
		// it while the menu is built sees the chosen one.
		Application.platform = Touch ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Scenes.Register();
		SceneManager.LoadScene((int)SceneEnum.MenuScene);
		Wait(1);
	}

	/// <summary>
	/// At 60 this gives 1/60 of a second. A targetFrameRate of 0 or below, as with Unity's default
	/// of -1, falls back to 30.
	/// </summary>
	public static float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.Step(FrameTime);
	}

	/// <summary>
	/// The 1e-4 keeps float error from adding a frame. At 30 fps, 1 / (1/30f) can come out just
	/// above 30, which would ceil to 31. Zero or negative seconds run no frames.
	/// </summary>
	public void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4));

	/// <summary>Runs one command, then about a second of frames, and returns the screen.</summary>
	public string Run(string line)
	{
		// Number parses with the invariant culture, so 1.5 is read the same in every locale. A
		// missing word throws IndexOutOfRangeException, which gives the usage line. Rest past the
		// end gives an empty string instead.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		string Rest(int i) => string.Join(" ", words.Skip(i));
		string error = null;
		try
		{
			switch (words[0])
			{
				case "tap": Tap((int)Number(1), (int)Number(2)); break;
				case "drag": Drag((int)Number(1), (int)Number(2), (int)Number(3), (int)Number(4)); break;
				case "click": Click(new Vector2(Number(1), Number(2))); break;
				case "press": error = Press(Rest(1)); break;
				case "type": error = Find<InputField>(words[1], f => f.text = Rest(2)); break;
				case "toggle": error = Find<Toggle>(Rest(1), t => t.isOn = !t.isOn); break;
				case "swipe": error = Swipe(Number(1)); break;
				// wait and show return at once, without the extra second of frames below. An
				// unknown command runs no frames.
				case "wait": Wait(Number(1)); return Screen();
				case "show": return Screen();
				default: return "unknown command: " + words[0] + "\n";
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			return "usage: tap C R | drag C R DC DR | click X Y | press NAME | type NAME TEXT | toggle NAME | swipe DX | wait S | show | quit\n";
		}
		catch (InvalidOperationException e)
		{
			// This is the message CellOnScreen throws for a cell that is not on the board, or when
			// no board exists.
			return e.Message + "\n";
		}
		catch (Exception e)
		{
			// As Unity's event system does, a handler's exception is logged and play goes on.
			Debug.LogException(e);
		}
		// When a button, field or carousel is not found, no frames run.
		if (error != null) return error + "\n";
		// This also runs after a handler's exception has been logged.
		Wait(1);
		return Screen();
	}

	// ---- Input ----

	Vector2 CellOnScreen(int column, int row)
	{
		// Columns and rows start at 1, as in GameScreen. GetInstance is null outside the game
		// scene, and the ?. turns that into the same error.
		BlockElementController cell = GameBoardController.GetInstance()?.GetBlockElementFromPosition(new Vector2(column, row));
		if (cell == null) throw new InvalidOperationException("no board cell " + column + " " + row + " on the screen");
		return Camera.main.WorldToScreenPoint(cell.transform.position);
	}

	public void Tap(int column, int row) => Click(CellOnScreen(column, row));

	public void Click(Vector2 point)
	{
		Pointer(point, TouchPhase.Began);
		Pointer(point, TouchPhase.Ended);
	}

	public void Drag(int column, int row, int columns, int rows)
	{
		Vector2 start = CellOnScreen(column, row);
		// One cell's step on screen, taken from diagonal neighbours, with the sign of each axis
		// included. If cells are 100 pixels apart, drag 1 1 1 0 ends 100 pixels right of the
		// start.
		Vector2 cell = CellOnScreen(2, 2) - CellOnScreen(1, 1);
		Vector2 end = start + new Vector2(columns * cell.x, rows * cell.y);
		Pointer(start, TouchPhase.Began);
		Pointer(start, TouchPhase.Stationary);
		Pointer(start, TouchPhase.Stationary);
		// The whole drag is 16 frames: Began, two Stationary, 12 evenly spaced Moved, then Ended.
		const int steps = 12;
		for (int i = 1; i <= steps; i++) Pointer(Vector2.Lerp(start, end, (float)i / steps), TouchPhase.Moved);
		Pointer(end, TouchPhase.Ended);
	}

	/// <summary>
	/// The point of the previous frame. Touch deltaPosition is measured from it.
	/// </summary>
	Vector2 lastPointer;

	// One frame of the pointer: the mouse's left button, or one finger on a phone.
	void Pointer(Vector2 point, TouchPhase phase)
	{
		if (Touch)
		{
			Input.SetTouches(new UnityEngine.Touch
			{
				fingerId = 0, phase = phase, position = point, rawPosition = point,
				deltaPosition = phase == TouchPhase.Began ? Vector2.zero : point - lastPointer, deltaTime = FrameTime, tapCount = 1
			});
			Frames(1);
			// The touch lasts one frame only. The next frame has no touch unless Pointer sets one
			// again.
			Input.SetTouches();
		}
		else
		{
			Input.mousePosition = point;
			// The button is held for every phase except Ended and Canceled. The mouse position
			// stays where it was left.
			Input.SetMouseButton(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
			Frames(1);
		}
		lastPointer = point;
	}

	static bool Shown(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			var dialog = t.GetComponent<AnimatingDialogController>();
			// A dialog with anchorMin.y of 1 or more, on the object or any ancestor, counts as
			// hidden. Objects under no dialog count as shown.
			if (dialog != null && ((RectTransform)t).anchorMin.y >= 1) return false;
		}
		return true;
	}

	static string Find<T>(string name, Action<T> use) where T : Component
	{
		// The first shown match in the order FindObjectsOfType returns wins. The type narrows the
		// match, so type Message hi finds the feedback InputField and not the beta dialog's Text.
		T found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && Shown(c.transform));
		if (found == null) return "no " + typeof(T).Name.ToLowerInvariant() + " named " + name + " on the screen";
		use(found);
		return null;
	}

	/// <summary>
	/// onClick is invoked directly, with no pointer frames. Only Run's one-second wait follows.
	/// </summary>
	public string Press(string name) => Find<Button>(name, b => b.onClick.Invoke());

	/// <summary>Drags the menu carousel by DX canvas units, as its ScrollRect would under a finger.</summary>
	public string Swipe(float dx)
	{
		ScrollSnap snap = UnityEngine.Object.FindObjectOfType<ScrollSnap>();
		if (snap == null) return "no carousel on the screen";
		RectTransform content = snap.GetComponent<ScrollRect>().content;
		// The pointer starts at the screen's centre, using integer division of its size.
		var point = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
		Pointer(point, TouchPhase.Began);
		snap.StartDrag();
		const int steps = 10;
		for (int i = 1; i <= steps; i++)
		{
			// The content is moved by hand, a tenth of dx per frame, between StartDrag and
			// EndDrag. Swipe -800, one page spacing, moves it 80 units a frame.
			content.anchoredPosition += new Vector2(dx / steps, 0);
			Pointer(point + new Vector2(dx * i / steps, 0), TouchPhase.Moved);
		}
		snap.EndDrag();
		Pointer(point + new Vector2(dx, 0), TouchPhase.Ended);
		return null;
	}

	// ---- The screen ----

	public string Screen()
	{
		var text = new StringBuilder();
		// The header shows the active scene's name and the current game state.
		text.AppendLine("== " + SceneManager.GetActiveScene().name + " (" + GameStateManager.currentState + ")");
		if (SceneManager.GetActiveScene().buildIndex == (int)SceneEnum.MenuScene) MenuScreen(text); else GameScreen(text);
		foreach (AnimatingDialogController dialog in UnityEngine.Object.FindObjectsOfType<AnimatingDialogController>())
			if (((RectTransform)dialog.transform).anchorMin.y < 1) DialogScreen(dialog, text);
		return text.ToString();
	}

	static string Block(BlockElementController block)
	{
		// An empty level text prints as a dot. Each block is padded to 13 characters so the
		// columns line up.
		string level = block.levelText.text == string.Empty ? "." : block.levelText.text;
		string sprite = block.backgroundSprite.sprite == null ? "none" : block.backgroundSprite.sprite.name;
		return (level + " " + sprite).PadRight(13);
	}

	static void GameScreen(StringBuilder text)
	{
		GameBoardController board = GameBoardController.GetInstance();
		text.AppendLine("board:");
		for (int row = 1; row <= 4; row++)
		{
			text.Append("  ");
			for (int column = 1; column <= 4; column++)
			{
				BlockElementController cell = board.GetBlockElementFromPosition(new Vector2(column, row));
				text.Append(cell == null ? "-".PadRight(13) : Block(cell));
			}
			text.AppendLine();
		}
		PipeLineController pipeline = UnityEngine.Object.FindObjectOfType<PipeLineController>();
		text.Append("pipeline: ");
		// Starts at child 2 to skip the Background and Frame sprites added in Scenes.
		for (int i = 2; i < pipeline.transform.childCount; i++)
			text.Append(Block(pipeline.transform.GetChild(i).GetComponent<BlockElementController>()));
		text.AppendLine();
		string Label(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;
		// Charge is printed as current over maximum, with a note when a slide is possible.
		text.AppendLine("score: " + Label("Score") + "   combo: " + Label("Combo") + "   top colour: " + Label("TopColor")
			+ "   charge: " + SlideModel.chargeValue + "/" + SlideModel.GetMaxCharge() + (SlideModel.CanSlide() ? " (can slide)" : ""));
	}

	static void MenuScreen(StringBuilder text)
	{
		ScrollSnap snap = UnityEngine.Object.FindObjectOfType<ScrollSnap>();
		float center = snap.center.position.x;
		// Distinct drops repeated entries in menuPages. For example, with Colours centred, Classic
		// prints at -800 and Colours, bracketed, at 0.
		var pages = snap.menuPages.Distinct().OrderBy(p => p.position.x);
		RectTransform nearest = pages.OrderBy(p => Mathf.Abs(p.position.x - center)).First();
		text.AppendLine("carousel: " + string.Join("  ", pages.Select(p => (p == nearest ? "[" + p.name + "]" : p.name) + " at " + Mathf.Round(p.position.x - center))));
		// Fixed text: the menu's buttons are not looked up.
		text.AppendLine("buttons: Play  BuyEUPack  Restore");
	}

	static void DialogScreen(AnimatingDialogController dialog, StringBuilder text)
	{
		text.Append("dialog " + dialog.name + ":");
		// Includes the dialog's own components and its children. Texts with empty text are
		// skipped, and buttons print in parentheses.
		foreach (Component part in dialog.GetComponentsInChildren<Component>())
		{
			if (part is Text label && label.text != string.Empty) text.Append(" [" + label.name + ": " + label.text + "]");
			if (part is InputField field) text.Append(" [" + field.name + " field: " + field.text + "]");
			if (part is Toggle toggle) text.Append(" [" + toggle.name + (toggle.isOn ? " on" : " off") + "]");
			if (part is Button button) text.Append(" (" + button.name + ")");
		}
		text.AppendLine();
	}
}
