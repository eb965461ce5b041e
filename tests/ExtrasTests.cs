/*
 * End-to-end tests of the game's side features: purchases, ads and analytics, options, tutorials,
 * news and the more-games drawer, sharing, chat voting and small effects. Each test drives the
 * game through Play with scripted commands such as tap, wait, drag, back, chat, web and consent.
 * It then checks logged "[tag] message" lines, object positions, texts and camera colour.
 * Play.Relaunch checks what survives a restart, and every test ends by asserting that
 * EngineLoop.errors stayed empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	/// <summary>
	/// Local y of a named object; the tests compare it to fixed values to tell whether a sliding
	/// panel is open or closed.
	/// </summary>
	static float Y(string name) { return Play.Find(name).transform.localPosition.y; }

	/// <summary>
	/// Formats a move as "from-to" cell names, the text a chat voter sends.
	/// </summary>
	static string Chat(cgSimpleMove m) { return cgGlobal.CellNameFromIndex(m.from) + "-" + cgGlobal.CellNameFromIndex(m.to); }

	static void Ranked()
	{
		// Waits out the start screen, opens ranked mode and dismisses its two tutorial pages.
		Play.Do("wait 3", "tap ranked", "wait 2", "tap gotit", "wait 2", "tap gotit", "wait 2");
	}

	[Fact]
	public void Purchases()
	{
		Play.Start();
		Assert.Contains("$2.99", Play.Text("unlock"));
		Assert.Contains("$0.99", Play.Text("buyundos"));
		// Before anything is marked bought, both purchases fail as unpaid and leave the unlock
		// button and plain undo label unchanged.
		Play.Do("tap options", "wait 1", "tap unlock", "tap buyundos");
		Assert.True(Play.Said("[store] purchase of funlock failed: unpaid") && Play.Said("[store] purchase of undopurchase failed: unpaid"));
		Assert.True(Play.On("unlock"));
		Assert.Equal("• undo", Play.Text("undo"));
		// Marking both products bought lets the next taps succeed: the unlock button goes away and
		// the undo label shows 120.
		Prime31.GoogleIAB.markBoughtForTest("funlock");
		Prime31.GoogleIAB.markBoughtForTest("undopurchase");
		Play.Do("tap unlock", "tap buyundos");
		Assert.False(Play.On("unlock"));
		Assert.Equal("• undo (120)", Play.Text("undo"));
		// After a restart the unlock and the 120 undos are still there.
		Play.Relaunch();
		Assert.False(Play.On("unlock"));
		Play.Do("wait 3", "tap ranked");
		Assert.Equal("• undo (120)", Play.Text("undo"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void AdsAndAnalytics()
	{
		Play.Start();
		Play.Do("tap options", "wait 1");
		// Nine taps on support do nothing; the tenth logs the ad integration check.
		for (int i = 0; i < 9; i++) Play.Do("tap support");
		Assert.False(Play.Said("integration"));
		Play.Do("tap support");
		Assert.True(Play.Said("[ad] integration valid"));
		Play.Do("tap ok");
		Ranked();
		Assert.True(Play.Said("[ad] banner shown") && Play.Said("[analytics] Ad Shown type=Banner") && Play.Said("[analytics] Started New Game mode=ranked"));
		// With no undos left, tapping undo shows a rewarded video that grants 4 undos.
		Play.Board.setUndosAvailable(0);
		Play.Do("tap undo", "wait 1");
		Assert.True(Play.Said("[ad] rewarded video shown") && Play.Said("[analytics] Ad Shown type=Incentivized"));
		Assert.Equal("• undo (4)", Play.Text("undo"));
		var s = new sbyte[64];
		s[4] = 6; s[0] = 4; s[54] = s[55] = -1; s[63] = -6;
		// A hand-built position in which tapping a1 then a8 ends the ranked game as a win,
		// reported with board rank 20 and followed by an interstitial.
		Play.Board.theBoard = new cgBoard(s, true);
		Play.Do("tap a1", "tap a8", "wait 2", "tap gotit", "wait 2", "tap gotit", "wait 5", "tap continue", "wait 1");
		Assert.True(Play.Said("[analytics] Game Ended mode=ranked outcome=win board rank=20"));
		Assert.True(Play.Said("[ad] interstitial shown") && Play.Said("[analytics] Ad Shown type=Interstitial"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void Options()
	{
		Play.Start();
		var theme = Camera.main.backgroundColor;
		Play.Do("tap options", "wait 1");
		// The options menu sits at y 0 when open and at -6.5 after back.
		Assert.Equal(0, Y("options menu"), 2);
		string support = Play.Text("support");
		Assert.Matches("^v1.0\n\\w+$", support);
		// Dragging the volume knob to x 480 gives a volume of .25, and one colour switch changes
		// the background.
		Play.Do("drag volume 480", "tap SwitchColor");
		float knob = Play.Find("volume").transform.position.x;
		Assert.Equal(.25f, SoundManager.SoundVolume, 3);
		Assert.NotEqual(theme, theme = Camera.main.backgroundColor);
		Play.Do("back", "wait 1");
		Assert.Equal(-6.5f, Y("options menu"), 2);
		// Theme, knob position and volume are all restored after a restart.
		Play.Relaunch();
		Assert.Equal(theme, Camera.main.backgroundColor);
		Assert.Equal(knob, Play.Find("volume").transform.position.x, 3);
		Assert.Equal(.25f, SoundManager.SoundVolume, 3);
		Play.Do("wait 3", "tap options", "wait 1");
		Assert.Equal(support, Play.Text("support"));
		// Six more switches bring back the same colour, so the colour cycle's length divides six.
		for (int i = 0; i < 6; i++) Play.Do("tap SwitchColor");
		Assert.Equal(theme, Camera.main.backgroundColor);
		Play.Do("tap ok", "wait 1");
		Assert.True(Play.On("ranked"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void Tutorials()
	{
		Play.Start();
		Play.Do("wait 3", "tap ranked", "wait 2");
		Assert.True(Play.On("ranked tutorial 1") && !Play.On("ranked tutorial 2"));
		Play.Do("tap gotit", "wait 2");
		Assert.True(Play.On("ranked tutorial 2") && !Play.On("ranked tutorial 1"));
		// Back closes the tutorial page and its fade.
		Play.Do("back", "wait 2");
		Assert.False(Play.On("ranked tutorial 2") || Play.On("tutorial fade"));
		Play.PlayAnyMove();
		Play.Do("wait 2", "tap gotit", "wait 2", "back", "wait 2");
		// Each other mode shows its own two-page tutorial; after all three the achievement is
		// reported.
		foreach (var mode in new[] { "daily", "weekly", "freeplay" })
		{
			Play.Do("tap menu", "tap quit", "wait 2", "tap " + mode, "wait 2");
			Assert.True(Play.On(mode + " tutorial 1"));
			Play.Do("tap gotit", "wait 2", "tap gotit", "wait 2");
		}
		Assert.True(Play.Said("achievement unlocked: GPGS_ACHIEVEMENT_ID_23"));
		Play.Do("tap menu", "tap quit", "wait 2", "tap ranked", "wait 2");
		// The ranked tutorial is not shown a second time.
		Assert.False(Play.On("tutorial fade") || Play.On("ranked tutorial 1"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void NewsAndMoreGames()
	{
		Play.Start();
		Assert.True(Play.Said("[news] overlay shown") && Play.Said("[news] creative shown"));
		// The news overlay's backing is drawn at alpha .63 and closes after 3 seconds.
		Assert.Equal(.63f, Play.Find("news backing").GetComponent<SpriteRenderer>().color.a, 2);
		Play.Do("wait 3");
		Assert.True(Play.Said("[news] creative closed"));
		Assert.False(Play.Find("news backing").activeSelf);
		Play.Do("tap moregames", "wait 1");
		Assert.True(Play.Said("[web] page shown"));
		Assert.Equal(-3.35f, Y("more games drawer"), 2);
		// A page message of 0 followed by a link opens that link; back hides the page and slides
		// the drawer back up to 4.58.
		Play.Do("web 0https://example.org/game", "back", "wait 1");
		Assert.True(Play.Said("[url] https://example.org/game") && Play.Said("[web] page hidden"));
		Assert.Equal(4.58f, Y("more games drawer"), 2);
		Play.Do("tap drawer", "wait 1", "web 1", "wait 1");
		Assert.Equal(4.58f, Y("more games drawer"), 2);
		Assert.False(Play.Find("drawer fade").activeSelf);
		Play.Do("tap ranked");
		Assert.True(Play.Said("[news] overlay hidden"));
		Play.Relaunch();
		Play.Do("wait 3");
		// After a restart the news creative is not shown again.
		Assert.False(Play.Said("[news] creative shown"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void ShareResult()
	{
		Play.Start();
		Ranked();
		Play.Do("tap menu", "tap surrender", "wait 4", "tap share");
		string png = Path.Combine(Application.temporaryCachePath, "shared img.png");
		Assert.True(Play.Said("[share] " + png + " I lost a rank 20 board in 0 moves - http"));
		// The shared file must begin with the eight-byte PNG signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(png).Take(8));
		Assert.True(Play.On("share"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void ChatVotesEachTurn()
	{
		Play.Start();
		Play.Do("wait 3", "tap ranked");
		// Fourteen join messages leave a chat log of 12 lines whose last line is v13's join.
		for (int i = 0; i < 14; i++) Play.Do("chat v" + i + " join black");
		var log = Play.Text("chat log").Split('\n');
		Assert.Equal(12, log.Length);
		Assert.Equal("<#000000>v13 joined the black team!</color>", log[11]);
		Play.Do("chat alice join white", "chat bob join white", "chat carol join white");
		var legal = Play.Board.theBoard.findLegalMoves(true);
		string a = Chat(legal[0]), b = Chat(legal[1]);
		// Alice and carol vote b... [restated] v0 is on black, so only the white team's votes
		// count: alice votes a, bob b, carol b. Bob's second vote for a is ignored, giving b 2
		// votes and a 1.
		Play.Do("chat v0 " + a, "chat alice " + a, "chat bob " + b, "chat carol " + b, "chat bob " + a);
		Assert.Equal(b + " (2 votes)\n" + a + " (1 vote)", Play.Text("votes"));
		// After 50 seconds the leading move b is played as the first move and the tally is
		// cleared.
		Play.Do("wait 50");
		Assert.Equal(b, Chat(Play.Board.theBoard.moves[0]));
		Assert.Equal("", Play.Text("votes"));
		string c = Chat(Play.Board.theBoard.findLegalMoves(true)[0]);
		Play.Do("chat alice " + c, "chat bob " + c);
		Assert.Equal(c + " (2 votes)", Play.Text("votes"));
		// Within 61 seconds the next white vote wins as well, becoming the third move.
		Play.Do("wait 61");
		Assert.Equal(c, Chat(Play.Board.theBoard.moves[2]));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void SmallParts()
	{
		Play.Start();
		Play.Do("wait 6");
		// Rows named "row ..." move between 6 and 9.5 seconds.
		var pieces = EngineLoop.objects.Where(o => o.name.StartsWith("row ")).ToArray();
		var places = pieces.Select(p => p.transform.localPosition.x).ToArray();
		Play.Do("wait 3.5");
		Assert.NotEqual(places, pieces.Select(p => p.transform.localPosition.x));
		Assert.True(Play.On("leaderboards") && !Play.On("game center leaderboards"));
		Play.Do("tap options", "wait 1", "tap link", "tap ok", "wait 1");
		Assert.True(Play.Said("[url] https://www.game-site.example"));
		Ranked();
		// A ranked game runs at 10 frames per second.
		Assert.Equal(10, Application.targetFrameRate);
		// Forces the rate prompt for this surrender only, then turns it off again.
		NoodleRateGameHandler.shouldShow = true;
		Play.Do("tap menu", "tap surrender", "wait 5");
		NoodleRateGameHandler.shouldShow = false;
		Assert.True(Play.Said("[review] Please Rate"));
		float y = Y("continue");
		// The continue button is still moving after .7 seconds.
		Play.Do("wait .7");
		Assert.NotEqual(y, Y("continue"));
		Play.Do("tap continue");
		var move = Play.PlayAnyMove();
		// A quiet move vibrates for 4 ms and a capture for 12 ms.
		Assert.True(Play.Said(move.capturedType == 0 ? "[vibrate] 4 ms" : "[vibrate] 12 ms"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void ColourAfterPrivacyPopup()
	{
		Play.Start(gdpr: true);
		// While the privacy popup opened from options is up, the colour switch has no effect; once
		// consent is refused the switch works again.
		Play.Do("consent yes", "tap options", "wait 1", "tap GDPR");
		var theme = Camera.main.backgroundColor;
		Play.Do("tap SwitchColor");
		Assert.Equal(theme, Camera.main.backgroundColor);
		Play.Do("consent no", "tap SwitchColor");
		Assert.True(Play.Said("[ad] ads consent refused"));
		Assert.NotEqual(theme, Camera.main.backgroundColor);
		Assert.Empty(EngineLoop.errors);
	}
}
