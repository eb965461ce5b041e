/*
 * Builds the main scene in code, once per launch, between EngineLoop.Reset and Load. Small helpers
 * make named objects, texts, sprites, buttons and panels, and Build wires each script's public
 * fields to the objects and scripts it uses. Order matters in places: the highscore object comes
 * first, and each manager exists before the buttons that take its object as a message target.
 * Depth on z decides what hides what, smaller being nearer. The main menu, game menu, leaderboard
 * and achievements panels sit at -2, -4, -6 and -8, the idler and tutorial at -10, and
 * Program.seen compares these depths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using TMPro;

// The main scene, built in code as the engine's loader would: named objects, their scripts and wired fields.
// The screen is 10.8 x 19.2 units around the camera; panels wait off screen until their scripts move them in.
public static class Scene
{
	/// <summary>
	/// x and y are set after parenting, so they are local to the parent, and z stays 0 until depth
	/// changes it. Activation comes last, so an object built inactive is still named, placed and
	/// tagged.
	/// </summary>
	static GameObject obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true, string tag = null)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent?.transform);
		go.transform.localPosition = new Vector3(x, y);
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	static T add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static TextMeshPro text(string name, GameObject parent, string value, float x = 0, float y = 0, bool active = true, string tag = "Text")
	{
		var t = add<TextMeshPro>(obj(name, parent, x, y, active, tag));
		t.text = value;
		return t;
	}

	// a full-screen panel at depth z (nearer the camera as it falls): its backing hides what lies behind it
	static GameObject panel(string name, GameObject parent, float z, bool active = true)
	{
		// The backing is tagged ColoredBacking and sits one unit behind the panel's content. A
		// panel at -2 under an object at 0 puts its content at -2 and its backing at -1, so
		// Program.seen hides whatever lies behind -1 while the backing is active and opaque.
		var p = depth(obj(name, parent, active: active), z);
		depth(sprite(name + " backing", p, tag: "ColoredBacking").gameObject, 1);
		return p;
	}

	static GameObject depth(GameObject go, float z)
	{
		go.transform.localPosition = go.transform.localPosition.MoveZTo(z);
		return go;
	}

	static SpriteRenderer sprite(string name, GameObject parent, float x = 0, float y = 0, bool active = true, string tag = null) =>
		add<SpriteRenderer>(obj(name, parent, x, y, active, tag));

	// a touchable text whose tap sends message to target (itself when null)
	static TWButton button(string name, GameObject parent, string label, GameObject target, string message, float x = 0, float y = 0, bool active = true)
	{
		// The collider makes the text touchable. A null target sends the message back to the
		// button's own object, which the privacy, link and support buttons rely on.
		var t = text(name, parent, label, x, y, active);
		add<BoxCollider>(t.gameObject);
		var b = add<TWButton>(t.gameObject);
		b.text = t;
		b.target = target ?? t.gameObject;
		b.message = message;
		return b;
	}

	// smooth keys, given as time, value pairs
	static AnimationCurve curve(params float[] tv) =>
		new AnimationCurve(Enumerable.Range(0, tv.Length / 2).Select(i => new Keyframe(tv[2 * i], tv[2 * i + 1])).ToArray());

	/// <summary>
	/// Pairs a button's object with the closePos its slider uses: the game's buttons get 9 and the
	/// menu's get -10.
	/// </summary>
	static ButtonSlider.SlidableButton slide(Component button, float closePos) => new ButtonSlider.SlidableButton { button = button.gameObject, closePos = closePos };

	public static void Build()
	{
		// The keys are (0, 0), (.5, 1) and (1, 0), a rise and fall shared by the help arrow and
		// the floating play-again button.
		var bob = curve(0, 0, .5f, 1, 1, 0);

		// first, so that its Awake sets the prefs' crypto key before any other script reads them
		var scoresGo = obj("LocalHighscores");
		var localScores = add<LocalHighscoreListManager>(scoresGo);
		localScores.cloudLeaderboardsManager = add<LeaderboardsManager>(scoresGo);
		// Each of the four lists is capped at 100. Only ranked counts higher scores as better and
		// takes several submissions per name. Daily, weekly and default keep the lowest score and
		// refuse a name's second submission.
		localScores.defaultConfigs = new[] { "default", "daily", "weekly", "ranked" }.Select(f => new LocalHighscoreListPrefixConfig
			{ prefix = f, maxScores = 100, higherIsBetter = f == "ranked", allowOnlyOneSubmissionPerUser = f != "ranked" }).ToList();

		add<NoodleBackHandler>(obj("BackHandler"));   // alone on its object, which it destroys when it is a second one
		var system = obj("System");
		add<FramerateManager>(system);
		add<AudioSource>(system);
		add<AUDIO.AudioManager>(system);
		add<NoodleNewsHandler>(system);

		// The MainCamera tag is what Camera.main finds, and Program.seen projects every position
		// through that camera.
		var camGo = obj("camera", tag: "MainCamera");
		var cam = add<Camera>(camGo);
		var screenshot = add<TweetAScreenshot>(camGo);
		add<NoodleTallDeviceFix>(camGo).cam = add<tk2dCamera>(camGo);

		// At z -10 the idler stands nearer than any panel. Its fade sprite starts inactive, while
		// the spinner and text sit in its content child.
		var idler = add<ServerContactIdle>(depth(obj("ServerIdle"), -10));
		idler.content = obj("contacting", idler.gameObject);
		idler.rotatableContent = sprite("contacting spinner", idler.content, y: 1).gameObject;
		idler.text = text("contacting text", idler.content, "");
		idler.fadeUp = sprite("contacting fade", idler.gameObject, active: false);

		// managers first, so that the objects below can name them as targets
		var board = add<cgChessBoardScript>(obj("board", y: .6f));
		var mainMenu = add<MainMenuObject>(obj("MainMenu"));
		var gameMenu = add<GameMenuObject>(obj("GameMenu"));
		var leaderboard = add<GameLeaderboardObject>(obj("GameLeaderboard"));
		var tutorial = add<TutorialManager>(depth(obj("Tutorial"), -10));
		var achievements = add<AchievementHandler>(obj("AchievementHandler"));
		var palette = add<ColorPalette>(obj("Palette"));
		var iap = add<NoodleIAPHandler>(obj("Store"));
		var unlock = add<UnlockManager>(iap.gameObject);
		GameObject boardGo = board.gameObject, menuGo = mainMenu.gameObject, tutorialGo = tutorial.gameObject, achievementsGo = achievements.gameObject;

		// the board: 64 squares, a1 dark, 1.2 units each
		var outside = obj("outside", boardGo);
		add<BoxCollider>(outside);
		add<UntapObject>(outside).manager = board;
		// Square i sits on file i % 8 and rank i / 8, 1.2 units apart around the board's centre:
		// square 0 is at (-4.2, -4.2) and square 63 at (4.2, 4.2). An even file plus rank is
		// tagged DarkTile, so a1 is dark and b1 light. cell keeps i, which Program.screen sorts
		// by.
		board.squares = Enumerable.Range(0, 64).Select(i =>
		{
			var look = sprite(cgGlobal.CellNameFromIndex(i), boardGo, (i % 8 - 3.5f) * 1.2f, (i / 8 - 3.5f) * 1.2f, tag: (i % 8 + i / 8) % 2 == 0 ? "DarkTile" : "LightTile");
			add<BoxCollider>(look.gameObject);
			var square = add<cgSquareScript>(look.gameObject);
			square.board = board;
			square.cell = (byte)i;
			square.myRenderer = look;
			return square;
		}).ToArray();
		// The file letters at y -5 sit just below the lowest rank's centre at -4.2.
		text("grid", boardGo, "a b c d e f g h", y: -5f, tag: "Grid");
		board.modeName = text("mode", boardGo, "", y: 5.6f);
		board.attemptsText = text("attempts", boardGo, "", y: 5f);
		var blocker = sprite("blocker", boardGo, active: false);
		board.attemptsBlocker = blocker.gameObject;
		board.takenReference = add<TakenReferencePiece>(obj("taken", boardGo));
		board.takenReference.black = text("taken black", board.takenReference.gameObject, "", active: false);
		board.takenReference.white = text("taken white", board.takenReference.gameObject, "", active: false);
		board.takenReference.slash = sprite("taken slash", board.takenReference.gameObject, active: false).gameObject;

		// the game's buttons slide away after each move; a tap on "buttons" brings them back
		var slideText = text("buttons", null, "• buttons", y: -6.8f);
		// The toggle starts at alpha 0, which keeps it out of Program.screen, and its collider
		// starts disabled.
		slideText.color = new Color(1, 1, 1, 0);
		add<BoxCollider>(slideText.gameObject).enabled = false;
		var slider = add<ButtonSlider>(slideText.gameObject);
		slider.fadeOutText = new[] { slideText };
		slider.hideTime = slider.showTime = .4f;
		slider.hideDelay = .1f;
		// The four game buttons are children of the toggle, at x -2.5 from y 1.2 down to -1.2 in
		// steps of .8; scores starts inactive.
		board.undoButton = button("undo", slideText.gameObject, "• undo", boardGo, "undo", -2.5f, 1.2f);
		var reset = button("reset", slideText.gameObject, "• reset board", boardGo, "restartMode", -2.5f, .4f);
		var menuButton = button("menu", slideText.gameObject, "• menu", gameMenu.gameObject, "show", -2.5f, -.4f);
		board.scoresButton = button("scores", slideText.gameObject, "• scores", leaderboard.gameObject, "show", -2.5f, -1.2f, false).gameObject;
		// The scores button was kept as a GameObject, so its TWButton is fetched back before all
		// four get closePos 9.
		slider.slidableButtons = new[] { board.undoButton, reset, menuButton, board.scoresButton.GetComponent<TWButton>() }.Select(b => slide(b, 9)).ToArray();
		var gcButton = button("leaderboard", null, "• leaderboard", leaderboard.gameObject, "show", 3, -5.6f, false).gameObject;

		board.difficultySlider = add<DifficultySlider>(obj("DifficultySlider", null, 2.6f, -6.4f, false));
		board.difficultySlider.buttonText = reset.text;
		// Worked through: width .9 scales the bar to .9 * 4 / 1.2 = 3, and 3 / 4 * 1.2 gives back
		// .9, so width is how far the knob travels either way.
		ZUISlider knob(string name, GameObject parent, float width)
		{
			var bar = sprite(name + " bar", parent, tag: "UI").gameObject;
			bar.transform.localScale = new Vector3(width * 4 / 1.2f, 1, 1);   // the knob travels lossyScale.x / 4 * 1.2 either way
			var k = add<ZUISlider>(text(name, parent, "●").gameObject);
			add<BoxCollider>(k.gameObject);
			k.bar = bar;
			return k;
		}
		board.difficultySlider.slider = knob("difficulty", board.difficultySlider.gameObject, .9f);
		board.difficultySlider.slider.difficultySlider = board.difficultySlider;

		// The help button starts inactive at (3.8, 6.2), its indicator is enabled explicitly, and
		// the arrow sprite sits .6 to its left.
		tutorial.indicator = add<TutorialIndicator>(button("help", null, "?", tutorialGo, "showModeTutorial", 3.8f, 6.2f, false).gameObject);
		tutorial.indicator.enabled = true;
		tutorial.indicator.sprite = sprite("help arrow", tutorial.indicator.gameObject, -.6f, tag: "UI").gameObject;
		tutorial.indicator.curve = bob;

		// The chat object sits at y 8, near the top edge at 9.6, with its log at 9 and its votes
		// at 7.4.
		board.twitchParser = add<TwitchParser>(obj("chat", null, 0, 8));
		board.twitchParser.textbox = add<LineLimitTextBox>(board.twitchParser.gameObject);
		board.twitchParser.textbox.text = text("chat log", board.twitchParser.gameObject, "", y: 1);
		board.twitchParser.voteWidget = add<VoteWidget>(board.twitchParser.gameObject);
		board.twitchParser.voteWidget.topVotes = text("votes", board.twitchParser.gameObject, "", y: -.6f);

		board.adManager = add<AdHandler>(obj("Ads"));
		board.gameOver = add<GameOverManager>(obj("GameOver"));
		var gamecenter = add<GamecenterHandler>(obj("GamecenterHandler"));
		var gpgs = add<NoodleGPGSHandler>(obj("PlayGames"));
		board.gamecenter = gamecenter;
		board.mainMenu = mainMenu;
		board.achievements = achievements;
		board.buttonSlider = slider;
		board.tutorialManager = tutorial;
		// Chained assignment runs right to left, so every field in the chain, down to
		// slider.gameManager, ends up holding board.
		slider.gameManager = board.adManager.manager = board.difficultySlider.manager = board.twitchParser.manager = unlock.board = board;
		tutorial.manager = achievements.manager = gamecenter.manager = gameMenu.game = leaderboard.game = mainMenu.game = board;

		// the main menu, over the board
		var menuStuff = mainMenu.stuff = panel("main menu", menuGo, -2);
		// Menu content at z -2 and its backing at -1 are both nearer than the board at 0. While
		// the menu is active, the board is therefore left out of screen output and touches.
		text("title", menuStuff, "chess, shuffled", y: 7);
		var rows = add<PieceRowController>(obj("piece rows", menuStuff));
		// There are two rows, at y 8.4 and 6, each of eight piece sprites spaced 1.2 like the
		// board's files, named as in "row 2 piece 5".
		rows.rows = new[] { 8.4f, 6f }.Select((y, r) =>
		{
			var row = add<PieceRow>(obj("piece row " + (r + 1), rows.gameObject, 0, y));
			row.pieces = Enumerable.Range(0, 8).Select(i => sprite("row " + (r + 1) + " piece " + (i + 1), row.gameObject, (i - 3.5f) * 1.2f).gameObject).ToArray();
			return row;
		}).ToArray();
		var menuButtons = new List<Component>();
		float menuY = 4.5f;
		// menuY-- hands out 4.5 first, so ranked sits at 4.5 and versus at .5. Each message is
		// start plus the capitalised mode, as in startRanked.
		foreach (var mode in new[] { "ranked", "daily", "weekly", "freeplay", "versus" })
			menuButtons.Add(button(mode, menuStuff, "• " + mode, menuGo, "start" + char.ToUpper(mode[0]) + mode.Substring(1), -2, menuY--));
		menuButtons.Add(button("options", menuStuff, "• options", menuGo, "goToOptions", -2, -1.5f));
		var achievementsButton = button("achievements", menuStuff, "• achievements", achievementsGo, "show", -2, -2.5f);
		// the leaderboards button: the Android one, shown by its slot (the iOS one stays hidden), its icon following the sign-in
		var slot = add<NoodleButtonSlot>(obj("leaderboards slot", menuStuff, -2, -3.5f));
		add<BoxCollider>(slot.gameObject);
		slot.androidContainer = obj("android", slot.gameObject);
		slot.iosContainer = obj("ios", slot.gameObject);
		slot.ios = button("game center leaderboards", slot.iosContainer, "• leaderboards", menuGo, "showGamecenterLeaderboards").gameObject;
		// The button's own message is the sign-in one. Its script also gets both messages and both
		// icons, which share x -.6 on the android container.
		var gpgsButton = add<NoodleGPGSButton>(button("leaderboards", slot.androidContainer, "• leaderboards", menuGo, "showGPLogin").gameObject);
		slot.android = gpgsButton.gameObject;
		gpgsButton.tw = gpgsButton.GetComponent<TWButton>();
		gpgsButton.signinMessage = "showGPLogin";
		gpgsButton.leaderboardsMessage = "showGPGSLeaderboards";
		gpgsButton.signin = obj("sign in icon", slot.android, -.6f);
		gpgsButton.leaderboards = obj("leaderboards icon", slot.android, -.6f);
		gpgs.button = gpgsButton;
		var playGames = button("playgames", menuStuff, "• Play Games", menuGo, "showGPLogin", -2, -4.5f);
		var moreGames = button("moregames", menuStuff, "• more games", menuGo, "showMoreGames", -2, -5.5f);
		// That makes ten entries: the five modes, options, achievements, the leaderboards slot,
		// playgames and moregames. All of them slide with closePos -10 below.
		menuButtons.AddRange(new Component[] { achievementsButton, slot, playGames, moreGames });
		// icons in colour for the coloured themes, white for the others
		GameObject icon(GameObject parent, string kind) => sprite(parent.name + " " + kind, parent, -.6f).gameObject;
		// Each icon is named after its parent plus its kind, as in "achievements color", and sits
		// .6 left of its label.
		palette.colorAchievements = icon(achievementsButton.gameObject, "color");
		palette.whiteAchievements = icon(achievementsButton.gameObject, "white");
		palette.colorLeaderboards = icon(gpgsButton.leaderboards, "color");
		palette.whiteLeaderboards = icon(gpgsButton.leaderboards, "white");
		palette.colorGPGS = icon(playGames.gameObject, "color");
		palette.whiteGPGS = icon(playGames.gameObject, "white");
		palette.colorMoreGames = icon(moreGames.gameObject, "color");
		palette.whiteMoreGames = icon(moreGames.gameObject, "white");
		// The menu has its own slider on its content, quicker than the game's: .3 to hide after
		// .05, against .4 after .1.
		mainMenu.buttonSlider = add<ButtonSlider>(menuStuff);
		mainMenu.buttonSlider.gameManager = board;
		mainMenu.buttonSlider.hideTime = .3f;
		mainMenu.buttonSlider.hideDelay = .05f;
		mainMenu.buttonSlider.slidableButtons = menuButtons.Select(b => slide(b, -10)).ToArray();

		// options: below the screen (y -6.5) until they slide up to 0
		var options = obj("options menu", menuStuff, 0, -6.5f);
		mainMenu.optionsMenu = options;
		// With the options parent at -6.5, these buttons start between -9.8 and -15.4, below the
		// bottom edge at -9.6. They land between -3.3 and -8.9 once the parent reaches 0.
		var switchColor = button("SwitchColor", options, "• colour theme", palette.gameObject, "nextPalette", y: -3.3f).gameObject;
		// Width 1.2 gives a bar scale of 4, and the audio slider sits on that bar with levels from
		// 0 to 1.
		var volume = knob("volume", obj("volume slider", options, 0, -4f), 1.2f);
		volume.audioSlider = add<AudioSlider>(volume.bar);
		volume.audioSlider.minLevel = 0;
		volume.audioSlider.maxLevel = 1;
		var privacy = add<IxnoNia.PrivacyButton>(button("GDPR", options, "• privacy", null, "showGdprPopup", y: -4.7f).gameObject);
		var versusTutorial = button("tutorial", options, "• how to play versus", tutorialGo, "showVersusTutorial", y: -5.4f).gameObject;
		var link = add<URLLauncherObject>(button("link", options, "• our website", null, "openURL", y: -6.1f).gameObject);
		link.urlToOpen = "https://www.game-site.example";
		unlock.fullButton = button("unlock", options, "• Unlock Full Features", iap.gameObject, "buyUnlock", y: -6.8f);
		unlock.undoButton = button("buyundos", options, "• +100 Undos", iap.gameObject, "buyUndo", y: -7.5f);
		unlock.restoreButton = button("restore", options, "• Restore Unlock", iap.gameObject, "restore", y: -8.2f);
		foreach (var b in new[] { unlock.fullButton, unlock.undoButton, unlock.restoreButton }) b.disabled = true;   // until the store answers
		unlock.FullCost = unlock.fullButton.text;
		unlock.UndoCost = unlock.undoButton.text;
		unlock.restoreButtonText = unlock.restoreButton.text;
		unlock.idler = idler;
		iap.um = unlock;
		var ok = button("ok", options, "• ok", menuGo, "hideOptions", y: -8.9f).gameObject;
		// These chains make the main menu, the tutorial and the privacy button share the same
		// privacy, versus tutorial and ok objects.
		mainMenu.privacybutton = tutorial.privacyButton = privacy.gameObject;
		mainMenu.VersusTutorialButton = tutorial.VersusTutorialButton = privacy.VersusTutorialButton = versusTutorial;
		mainMenu.MenuQuit = privacy.MenuQuit = ok;
		privacy.SwitchColor = switchColor;
		// version and support id: above the screen until the options come in; ten taps check the ads
		var support = add<NoodleTestSuiteButton>(button("support", obj("support holder", menuStuff, 0, 4.5f), "", null, "tap", y: 5.5f).gameObject);
		mainMenu.supportID = support.GetComponent<TextMeshPro>();

		// the more-games drawer: above the screen (4.58), its tab showing at the top, until it opens to -3.35
		var drawer = add<NoodleMoreGamesView>(obj("more games drawer", menuStuff, 0, 4.58f));
		drawer.cam = cam;
		drawer.fadeBG = sprite("drawer fade", menuStuff, active: false);
		// While the drawer waits at 4.58, the tab at local 4.9 sits at 9.48, just inside the top
		// edge, and toggles its own drawer.
		button("drawer", drawer.gameObject, "• more games", drawer.gameObject, "toggle", y: 4.9f);

		mainMenu.newsOverlay = add<NewsOverlayManager>(obj("NewsOverlay"));
		mainMenu.newsOverlay.backing = sprite("news backing", mainMenu.newsOverlay.gameObject, active: false);

		// the in-game menu and the leaderboard
		gameMenu.stuff = panel("game menu", gameMenu.gameObject, -4, false);
		// The game menu panel at -4, with its backing at -3, covers the main menu's -2 as well as
		// the board; it starts inactive.
		gameMenu.menu = leaderboard.menu = mainMenu;
		button("resume", gameMenu.stuff, "• resume", gameMenu.gameObject, "hide", y: 1);
		button("quit", gameMenu.stuff, "• quit", gameMenu.gameObject, "quit");
		button("surrender", gameMenu.stuff, "• surrender", boardGo, "surrender", y: -1);

		// The leaderboard panel sits at -6. Ranks, names and scores form columns at x -3.5, -1 and
		// 3, and the names and scores texts double as gamecenter's displays.
		var lb = leaderboard.stuff = panel("leaderboard screen", leaderboard.gameObject, -6, false);
		leaderboard.title = text("leaderboard title", lb, "", y: 7);
		leaderboard.ranks = text("leaderboard ranks", lb, "", -3.5f, 2);
		leaderboard.names = gamecenter.namesDisplay = text("leaderboard names", lb, "", -1, 2);
		leaderboard.scores = gamecenter.scoresDisplay = text("leaderboard scores", lb, "", 3, 2);
		leaderboard.friendsBtn = button("friends", lb, "• friends", leaderboard.gameObject, "showFriends", -2, 6);
		leaderboard.globalBtn = button("everyone", lb, "• everyone", leaderboard.gameObject, "showGlobal", 2, 6);
		leaderboard.friendsConnector = sprite("friends connector", lb, -2, 5.6f, tag: "UI").gameObject;
		leaderboard.globalConnector = sprite("everyone connector", lb, 2, 5.6f, tag: "UI").gameObject;
		leaderboard.prevPageButton = button("prev", lb, "• prev", leaderboard.gameObject, "prevPage", -2, -5).gameObject;
		leaderboard.nextPageButton = button("next", lb, "• next", leaderboard.gameObject, "nextPage", 2, -5).gameObject;
		button("earlier", lb, "• earlier", leaderboard.gameObject, "prevDay", -2, -6);
		button("later", lb, "• later", leaderboard.gameObject, "nextDay", 2, -6);
		button("close", lb, "• close", leaderboard.gameObject, "hide", y: -7.5f);
		gamecenter.notConnectedAdvisory = text("not signed in", lb, "sign in with Play Games to see everyone's scores", y: -8.5f).gameObject;
		leaderboard.idler = gamecenter.idler = idler;
		gamecenter.leaderboardsDisplay = leaderboard;
		gamecenter.localScores = localScores;
		gamecenter.gcButton = gcButton;

		// game over: result lines shown one by one, then the button; the share button goes with the line that has a share text
		var go = board.gameOver;
		// The shower's objects list holds the three result lines first and the play-again button
		// last.
		var tos = go.TOS = add<TimedObjectShower>(go.gameObject);
		go.gameManager = board;
		// The stuff sits at z -1 and its backing at -.5 with a collider. That collider fails
		// Program.touch for every square at 0, while the advance button at -1 stays touchable. The
		// backing is not tagged ColoredBacking, so screen output still lists the board.
		go.stuff = depth(obj("game over", go.gameObject, active: false), -1);
		go.backing = sprite("game over backing", go.stuff);
		add<BoxCollider>(depth(go.backing.gameObject, .5f));
		tos.advanceButton = button("advance", go.stuff, "", go.gameObject, "advance").gameObject;   // the whole screen: shows the next line now
		tos.defaultShowSound = Resources.Load("Sounds/reveal") as AudioClip;
		// line1 to line3 sit at y 3, 2 and 1.
		tos.objects = Enumerable.Range(1, 3).Select(i =>
		{
			var line = add<TimedObject>(text("line" + i, go.stuff, "", y: 4 - i, tag: "InvertedText").gameObject);
			line.textComponent = line.GetComponent<TextMeshPro>();
			return line;
		}).ToList();
		// share is a child of line3, starts inactive, and is the object the screenshot script
		// hides while capturing.
		var share = tos.objects[2].shareImage = button("share", tos.objects[2].gameObject, "• share", camGo, "takeScreenshot", y: -1.2f, active: false).gameObject;
		screenshot.hideOnScreenshotGO = new[] { share };
		// The play-again button at -1.5, below the lines, also becomes the fourth timed object, so
		// it comes after them.
		go.button = button("continue", go.stuff, "• play again", go.gameObject, "buttonPressed", y: -1.5f);
		var last = add<TimedObject>(go.button.gameObject);
		last.textComponent = go.button.text;
		last.auxFunctionTarget = go.button.gameObject;
		last.auxFunction = "enableWithFramerateManager";   // the button starts to float once it is shown
		add<FloatyObject>(go.button.gameObject).curve = bob;
		tos.objects.Add(last);

		// tutorials: steps shown one at a time, each closed by "gotit" (or back)
		tutorial.modeName = board.modeName;
		tutorial.menuSlider = slider;
		tutorial.mainMenu = mainMenu;
		// The fade sits at z -9, one behind the tutorial's -10. Once active, its collider fails
		// touches on everything farther back.
		tutorial.tutorialFade = sprite("tutorial fade", tutorialGo, active: false);
		add<BoxCollider>(depth(tutorial.tutorialFade.gameObject, 1));   // stops touches to what lies behind
		tutorial.continueText = button("gotit", tutorialGo, "• got it", tutorialGo, "nextTutorialStep", y: -2, active: false).gameObject;
		GameObject[] steps(string name, params string[] texts) =>
			texts.Select((t, i) => text(name + " tutorial " + (i + 1), tutorialGo, t, y: 1, active: false, tag: "InvertedText").gameObject).ToArray();
		// Each string becomes an inactive text at y 1, named as in "ranked tutorial 2".
		tutorial.rankingTutorial = steps("ranked", "Ranked: every board is random, and your rank sets how uneven the armies are.",
			"Win to climb a rank, lose to drop one. How high can you go?");
		tutorial.dailyTutorial = steps("daily", "Daily: everyone gets this same board today.", "Win in as few moves as you can. You have 3 attempts.");
		tutorial.weeklyTutorial = steps("weekly", "Weekly: one board for everyone, all week long.", "Win in as few moves as you can to top the leaderboard.");
		tutorial.freeplayTutorial = steps("freeplay", "Freeplay: pick any rank you have reached with the slider, then reset the board.");
		tutorial.versusTutorial = steps("versus", "Versus: two players take turns on one device.", "The slider gives one side the stronger army; 50 is even.");
		tutorial.surrenderTutorial = steps("surrender", "The buttons slide away while you play: tap below the board to bring them back.",
			"Board looks hopeless? Open the menu to surrender.");
		tutorial.undoTutorial = steps("undo", "Undo takes back your move and the answer to it.", "Out of undos? Watch a video for more.");
		tutorial.rankingTutorialBitX = tutorial.dailyTutorialBitX = tutorial.weeklyTutorialBitX = tutorial.freeplayTutorialBitX = 3.8f;

		// the first launch's quiz: a question, three answers, and each answer's statements (a tap on one goes on)
		var quiz = tutorial.quizObject = obj("quiz", tutorialGo);
		// The quiz background is opaque black at z -9. Tagged ColoredBacking, it hides everything
		// behind it from screen output once active.
		tutorial.quizFadeBG = sprite("quiz background", quiz, active: false, tag: "ColoredBacking");
		depth(tutorial.quizFadeBG.gameObject, 1);
		tutorial.quizFadeBG.color = Color.black;
		// The answers are children of the question, so they show with it, at y 0, -1 and -2.
		tutorial.question = text("question", quiz, "How well do you play chess?", y: 2, active: false).gameObject;
		tutorial.Answer1 = button("good", tutorial.question, "• I'm good at chess", tutorialGo, "showAnswerGood", y: -2).gameObject;
		tutorial.Answer2 = button("bad", tutorial.question, "• I'm bad at chess", tutorialGo, "showAnswerBad", y: -3).gameObject;
		tutorial.Answer3 = button("what", tutorial.question, "• What's chess?", tutorialGo, "showAnswerWhat", y: -4).gameObject;
		mainMenu.Answer1 = tutorial.Answer1;
		mainMenu.Answer2 = tutorial.Answer2;
		mainMenu.Answer3 = tutorial.Answer3;
		GameObject[] statements(string name, string message, params string[] texts) =>
			texts.Select((t, i) => button(name + (i + 1), quiz, t + " • next", tutorialGo, message, y: 1, active: false).gameObject).ToArray();
		// start is the second statement for both good and bad. Statement buttons are named as in
		// "good1", and their labels end in " • next".
		const string start = "You start in ranked with the stronger army; each win makes the next board harder.";
		tutorial.goodAtChess = statements("good", "nextGoodStatement", "Great! Every board here is shuffled, so known openings won't save you.", start);
		tutorial.badAtChess = statements("bad", "nextBadStatement", "Perfect! Every board here is shuffled, so nobody knows the openings.", start);
		tutorial.whatIsChess = statements("what", "nextWhatStatement", "Chess is a game for two: each side tries to trap the other's king.",
			"Each piece moves its own way: tap one to see where it can go.");
		// No depth is set, so this foreground fade sits at -10 with the quiz, in front of the
		// background at -9.
		tutorial.quizFadeFG = sprite("quiz fade", quiz, active: false);
		tutorial.quizFadeFG.color = Color.black;
		add<BoxCollider>(tutorial.quizFadeFG.gameObject);

		// achievements: the list falls in from above; alerts slide down from the top edge
		var everything = achievements.everything = panel("achievements screen", achievementsGo, -8, false);
		// The achievements panel sits at -8. Its content waits at y 18, so even done, at local 3,
		// is at 21, far above the top edge.
		achievements.fadeBG = sprite("achievements fade", achievementsGo, active: false);
		var content = obj("achievements content", everything, 0, 18);
		achievements.content = content.transform;
		achievements.pctComplete = text("achievements complete", content, "", y: 14.5f);
		achievements.achievementText = text("achievement names", content, "", -2, 11);
		achievements.descriptionText = text("achievement descriptions", content, "", 2, 11);
		achievements.btn_prev = button("previous", content, "• previous", achievementsGo, "prevPage", -2, 4);
		achievements.btn_next = button("more", content, "• more", achievementsGo, "nextPage", 2, 4);
		button("done", content, "• done", achievementsGo, "hide", y: 3);
		achievements.GCButton = button("gamecenter", content, "• Game Center", achievementsGo, "showGCAchievements", -1.97f, 2);
		achievements.GCIcon = sprite("gamecenter icon", achievements.GCButton.gameObject, -.6f).gameObject;
		// Fall-in overshoots to 1.04 at .7 before settling at 1; pull-out first dips to -.04 at
		// .3.
		achievements.contentFallIn = curve(0, 0, .7f, 1.04f, 1, 1);
		achievements.contentPullOut = curve(0, 0, .3f, -.04f, 1, 1);
		// The alerts object at y 6.8 and z -10 puts the alert sprite at 9.8, just past the top
		// edge.
		achievements.notification = sprite("achievement alert", depth(obj("alerts", achievementsGo, 0, 6.8f), -10), 0, 3, tag: "InvertedUI").gameObject;
		achievements.notificationText = text("alert text", achievements.notification, "");

		// the colour themes: one row of the palette image each
		palette.image = Texture2D.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "palette.bmp"));
		palette.mainCamera = cam;
		palette.attemptsBlocker = blocker;
	}
}
