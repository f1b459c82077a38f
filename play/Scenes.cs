// The host's part of the two scenes of the build (SceneEnum: 0 MenuScene, 1 GameScene): the objects a
// Unity scene file would hold, built in code from the project's own components, with blank sprites.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every scene object is created in code at load time, with no saved scene file. Fields and lambdas
/// are set as soon as the objects they point at exist, which is why the referenced objects are
/// built first.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must run before any scene is loaded by index. Shell.Start calls it just before loading
	/// MenuScene.
	/// </summary>
	public static void Register()
	{
		SceneManager.Register(SceneEnum.MenuScene.ToString(), (int)SceneEnum.MenuScene, BuildMenuScene);
		SceneManager.Register(SceneEnum.GameScene.ToString(), (int)SceneEnum.GameScene, BuildGameScene);
	}

	/// <summary>
	/// When ui is set, the RectTransform is added before any other component. SetParent with
	/// worldPositionStays false keeps the local position, rotation and scale as set, instead of
	/// changing them to hold the world pose.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool ui = false)
	{
		var go = new GameObject(name);
		if (ui) go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Adds one component of type T and returns it. Callers reach the object through the
	/// component's gameObject or transform.
	/// </summary>
	static T Make<T>(string name, Transform parent = null, bool ui = false) where T : Component =>
		Make(name, parent, ui).AddComponent<T>();

	/// <summary>
	/// The sprite is a blank square, size world units on each side: 5.12 gives a 5.12 by 5.12
	/// sprite. It is named after the sprite argument, not the object name.
	/// </summary>
	static SpriteRenderer Sprite(string name, Transform parent, string sprite, float size)
	{
		var renderer = Make<SpriteRenderer>(name, parent);
		renderer.sprite = UnityEngine.Sprite.Blank(sprite, size, size);
		return renderer;
	}

	/// <summary>
	/// A null onClick adds no listener. The Menu and Play buttons pass null and get a
	/// SceneSwitcherButtonController added instead.
	/// </summary>
	static Button Button(string name, Transform parent, UnityAction onClick)
	{
		var button = Make<Button>(name, parent, true);
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>
	/// The text argument is written only when T is Text. For Image, Toggle or InputField it is
	/// ignored.
	/// </summary>
	static T Field<T>(string name, Transform parent, string text = "") where T : Component
	{
		var field = Make<T>(name, parent, true);
		if (field is Text label) label.text = text;
		return field;
	}

	static AnimatingDialogController Dialog(string name, Transform canvas) =>
		Make<AnimatingDialogController>(name, canvas, true);

	/// <summary>
	/// The MainCamera tag is what Camera.main looks up, and Shell maps board cells to screen points
	/// through that camera. An orthographic size of 10 makes the view 20 world units high, centred
	/// on x and y 0. The z of -10 keeps the camera in front of objects at z 0.
	/// </summary>
	static void Camera()
	{
		var camera = Make<Camera>("Main Camera");
		camera.tag = "MainCamera";
		camera.orthographic = true;
		camera.orthographicSize = 10;
		camera.transform.position = new Vector3(0, 0, -10);
	}

	static Transform Canvas()
	{
		var canvas = Make<Canvas>("Canvas", null, true);
		// The reference resolution is portrait, 1080 wide by 1920 high.
		canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
		return canvas.transform;
	}

	public static void BuildGameScene()
	{
		Camera();
		Make<UserInputEngine>("UserInputEngine");

		// BlockGraphics gets one blank sprite per block state, each named after its state, set
		// through Inspector.Set by member name. Shell.Block prints sprite names, so these state
		// names are what the board and pipeline show.
		var resources = Make<BlockResourcesController>("BlockResources");
		var graphics = new BlockGraphics();
		foreach (string state in new[] { "empty", "preparing", "passive", "active", "obstacle", "rainbow" })
			Inspector.Set(graphics, state, UnityEngine.Sprite.Blank(state, 2.56f, 2.56f));
		Inspector.Set(resources, "tallV4Graphics", graphics);

		Make<FpsController>("FpsController");

		// Shell.GameScreen finds these three labels with GameObject.Find by the names Score, Combo
		// and TopColor. Renaming them breaks the printed screen.
		var score = Make<TextMesh>("Score");
		score.gameObject.AddComponent<ScoreTextController>();
		var combo = Make<TextMesh>("Combo");
		combo.gameObject.AddComponent<ComboTextController>();
		var topColor = Make<TextMesh>("TopColor");
		topColor.transform.position = new Vector3(0, -7, 0);
		topColor.gameObject.AddComponent<AudioSource>();
		topColor.gameObject.AddComponent<TopColorTextController>();

		var border = Sprite("GameboardBorder", null, "border", 5.12f);
		var overlay = Sprite("GameOverlay", null, "overlay", 5.12f);
		var board = Sprite("Gameboard", null, "board", 5.12f);
		board.gameObject.AddComponent<AudioSource>();
		var boardController = board.gameObject.AddComponent<GameBoardController>();
		// The 4 rows and 4 columns match the fixed 1 to 4 loops in Shell.GameScreen. Changing them
		// here alone still prints a 4 by 4 board.
		boardController.rows = 4;
		boardController.columns = 4;
		boardController.gameBoardBorder = border.gameObject;
		boardController.gameOverlay = overlay.gameObject;
		boardController.scoreGuiObject = score.gameObject;
		boardController.comboGuiObject = combo.gameObject;

		var pipeline = Make<PipeLineController>("PipeLine");
		pipeline.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		pipeline.position = PipelinePosition.LEFT;
		// Background and Frame become the pipeline's first two children. That is why
		// Shell.GameScreen reads pipeline blocks from child index 2, and another child inserted
		// here would shift them.
		pipeline.background = Sprite("Background", pipeline.transform, "pipeline", 10).gameObject;
		Sprite("Frame", pipeline.transform, "pipeline-frame", 10);

		var gameManager = Make<GameManager>("GameManager");
		gameManager.gameMode = GameMode.GAME_MODE_1;

		Transform canvas = Canvas();

		// The charger sits inside its own holder object, and both are handed to the charger
		// controller along with the canvas.
		var holder = Make("SlideChargerHolder", canvas, true);
		var charger = Make<SlideChargerUIController>("SlideCharger", holder.transform, true);
		charger.parentCanvas = canvas.GetComponent<Canvas>();
		charger.Holder = holder;
		charger.BackgroundImage = Field<Image>("ChargerBackground", charger.transform);
		charger.BackgroundImage.sprite = UnityEngine.Sprite.Blank("charger-background", 4, 1);
		charger.ChargerImage = Field<Image>("Charger", charger.transform);

		// The layout manager gets the world-space board and overlay plus placeholder UI objects
		// for score, combo and the overlay mask.
		var layout = Make<UILayoutManager>("UILayout", canvas, true);
		layout.parentCanvas = canvas.GetComponent<Canvas>();
		layout.gameBoardObject = board.gameObject;
		layout.gameOverlayObject = overlay.gameObject;
		layout.scoreUIObject = Make("ScoreUI", canvas, true);
		layout.comboUIObject = Make("ComboUI", canvas, true);
		layout.gameOverlayMask = Make("GameOverlayMask", canvas, true);
		layout.slideChargerUIController = charger;

		var beta = Dialog("BetaDialog", canvas);
		Field<Text>("Message", beta.transform, "Open beta: thank you for playing");
		// Start hides the beta dialog before PreGame runs.
		Button("Start", beta.transform, () => { beta.Hide(); gameManager.PreGame(); });
		gameManager.BetaDialog = beta.gameObject;

		var gameOver = Dialog("GameOverDialog", canvas);
		var gameOverController = gameOver.gameObject.AddComponent<GameOverDialogController>();
		gameOverController.scoreText = Field<Text>("Score", gameOver.transform);
		gameOverController.blockImage = Field<Image>("Block", gameOver.transform);
		gameOverController.blockLevel = Field<Text>("Level", gameOver.transform);
		gameOverController.colorNameText = Field<Text>("ColorName", gameOver.transform);
		gameOverController.colorValueText = Field<Text>("ColorValue", gameOver.transform);
		Button("PlayAgain", gameOver.transform, gameManager.Restart);
		gameManager.GameOverDialog = gameOver.gameObject;

		var menu = Dialog("GameMenuDialog", canvas);
		var menuController = menu.gameObject.AddComponent<GameMenuDialogController>();
		menuController.soundToggle = Field<Toggle>("Sound", menu.transform);
		// The toggle's new value is dropped. UpdateSound is called with no argument after each
		// change.
		menuController.soundToggle.onValueChanged.AddListener(on => menuController.UpdateSound());
		// Resume undoes Pause in reverse order: the game resumes, then the menu hides.
		Button("Resume", menu.transform, () => { gameManager.Resume(); menu.Hide(); });

		var feedback = Dialog("FeedbackDialog", canvas);
		var feedbackController = feedback.gameObject.AddComponent<FeedbackDialogController>();
		// Name, Message and Colour are InputFields, so the shell's type command reaches them by
		// these names. The beta dialog's Message is a Text and is not matched.
		feedbackController.nameInput = Field<InputField>("Name", feedback.transform);
		feedbackController.feedbackInput = Field<InputField>("Message", feedback.transform);
		feedbackController.colorInput = Field<InputField>("Colour", feedback.transform);
		feedbackController.statusText = Field<Text>("Status", feedback.transform);
		Button("Send", feedback.transform, feedbackController.SendFeedback);

		var tutorial = Dialog("TutorialDialog", canvas);
		var tutorialController = tutorial.gameObject.AddComponent<TutorialDialogController>();
		var steps = new List<GameObject>();
		string[] texts = {
			"Tap an empty cell to place the next block of the pipeline",
			"Blocks of one level that touch link up: tap one to merge them",
			"With a full charge, drag a row or a column to slide it"
		};
		// The steps are named Step1 to Step3, in the order of texts, and passed as one list
		// through Inspector.Set.
		for (int i = 0; i < texts.Length; i++) steps.Add(Field<Text>("Step" + (i + 1), tutorial.transform, texts[i]).gameObject);
		Inspector.Set(tutorialController, "tutorialSteps", steps);
		tutorialController.previousButton = Button("Previous", tutorial.transform, tutorialController.PreviousStep).gameObject;
		tutorialController.nextButton = Button("Next", tutorial.transform, tutorialController.NextStep).gameObject;
		// Close and Finish both only hide the dialog.
		tutorialController.closeButton = Button("Close", tutorial.transform, tutorial.Hide).gameObject;
		tutorialController.finishButton = Button("Finish", tutorial.transform, tutorial.Hide).gameObject;

		Button("Pause", canvas, () => { gameManager.Pause(); menu.Show(); });
		// The game pauses and the form is cleared before the dialog shows.
		Button("Feedback", canvas, () => { gameManager.Pause(); feedbackController.Clear(); feedback.Show(); });
		// The dialog is shown first and its steps are reset after.
		Button("Help", canvas, () => { tutorial.Show(); tutorialController.ResetSteps(); });
		Button("Menu", canvas, null).gameObject.AddComponent<SceneSwitcherButtonController>().Scene = SceneEnum.MenuScene;
	}

	static void BuildMenuScene()
	{
		Camera();
		Transform canvas = Canvas();

		// The Pages object is set as the ScrollRect's content, so moving it moves all three pages
		// together.
		var carousel = Make<ScrollRect>("Carousel", canvas, true);
		var pages = Make("Pages", carousel.transform, true);
		carousel.content = (RectTransform)pages.transform;
		string[] titles = { "Classic", "Colours", "Credits" };
		for (int i = 0; i < titles.Length; i++)
		{
			var page = Make<LayoutElement>(titles[i], pages.transform, true);
			((RectTransform)page.transform).anchoredPosition = new Vector2(i * 800, 0);
		}
		var center = Make("Center", canvas, true);
		// Shell.MenuScreen measures each page's x against this Center object, and the page nearest
		// it is bracketed.
		carousel.gameObject.AddComponent<ScrollSnap>().center = (RectTransform)center.transform;

		Button("Play", canvas, null).gameObject.AddComponent<SceneSwitcherButtonController>().Scene = SceneEnum.GameScene;

		// The store's purchase and restore methods are bound straight to the buttons. The shell
		// lists these button names as fixed text.
		var store = Make<IAPManager>("IAPManager");
		Button("BuyEUPack", canvas, store.PurchaseEUPack);
		Button("Restore", canvas, store.RestorePurchases);
	}
}
