/*
 * Drives the game from a console. Main launches the scene, hands each line of standard input to
 * Execute until input ends or a line reads quit, then saves the prefs. Each command becomes
 * EngineLoop calls or a call on a scene object's script, followed by half a step of engine time so
 * its effects show. touch and screen decide what is in sight with seen, which compares depths
 * along z.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using TMPro;

// The start: loads the scene and plays the commands read from standard input, one a line (see README.md).
public static class Program
{
	static void Main()
	{
		Launch();
		string line;
		// A command that throws is printed to standard error, and the loop goes on with the next
		// line.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try { Execute(line); }
			catch (Exception e) { Console.Error.WriteLine(e); }
		}
		Quit();
	}

	public static void Launch()
	{
		EngineLoop.Reset();
		Scene.Build();
		EngineLoop.Load();
		// Launch ends with the same .5 step that follows each command, so the built scene has run
		// before the first command is read.
		EngineLoop.Run(.5f);
	}

	// the engine's quit step: the prefs are saved
	public static void Quit() { PlayerPrefs.Save(); }

	public static void Execute(string line)
	{
		line = line.Trim();
		if (line == "" || line.StartsWith("#")) return;
		int space = line.IndexOf(' ');
		// The first space splits the command word from its arguments: "drag e2 .5" gives command
		// "drag" and rest "e2 .5", and a bare "back" gives an empty rest.
		string command = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		// drag reads its amount after the last space, so a name may hold spaces: rest "piece 3 .5"
		// gives name "piece 3" and amount .5.
		int last = rest.LastIndexOf(' ');
		switch (command)
		{
			case "tap": touch(rest, EngineLoop.Touch); break;
			case "drag": touch(rest.Substring(0, last), go => EngineLoop.Drag(go, number(rest.Substring(last + 1)))); break;
			case "back": EngineLoop.Back(); break;
			// wait, screen and unknown commands return early, so they skip the half step below.
			case "wait": EngineLoop.Run(number(rest)); return;
			// The first word after chat is the sender, and everything after that word's space is
			// the message.
			case "chat": EngineLoop.Find("chat").GetComponent<TwitchParser>().input(rest.Substring(0, rest.IndexOf(' ')), rest.Substring(rest.IndexOf(' ') + 1)); break;
			case "consent": if (!Noodle.Gdpr.UI.GdprConsentPopupWindow.Answer(rest == "yes")) Console.WriteLine("no consent popup"); break;
			case "web": EngineLoop.Find("WebViewObject").GetComponent<WebViewObject>().CallFromJS(rest); break;
			case "pause": EngineLoop.Pause(); break;
			case "resume": EngineLoop.Resume(); break;
			case "screen": screen(); return;
			default: Console.WriteLine("unknown command: " + command); return;
		}
		EngineLoop.Run(.5f);
	}

	static float number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void touch(string name, Func<GameObject, bool> how)
	{
		var go = EngineLoop.Find(name);
		if (go == null) Console.WriteLine("no " + name);
		else if (Noodle.Gdpr.UI.GdprConsentPopupWindow.IsShowing) Console.WriteLine(name + " can't be touched: the privacy popup is open (consent yes|no)");
		else if (!seen(go, true) || !how(go)) Console.WriteLine(name + " can't be touched");
	}

	// on the screen, not scaled flat, in front of every opaque full-screen backing shown (and of every sprite that stops touches)
	static bool seen(GameObject go, bool touch = false)
	{
		// front is the nearest z, smaller being nearer, among the sprites that can cover go; when
		// there are none, float.MaxValue leaves only the screen and scale tests. With the main
		// menu's content at z -2 and its backing at -1, the menu's texts pass while the board's
		// squares at 0 fail.
		var p = Camera.main.WorldToScreenPoint(go.transform.position);
		var scale = go.transform.lossyScale;
		float front = EngineLoop.objects.Where(o => o.activeInHierarchy && o.GetComponent<SpriteRenderer>() != null
				&& (o.tag == "ColoredBacking" && o.GetComponent<SpriteRenderer>().color.a >= 1 || touch && o.GetComponent<BoxCollider>()?.enabled == true))
			.Select(o => o.transform.position.z).DefaultIfEmpty(float.MaxValue).Min();
		return scale.x != 0 && scale.y != 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height && go.transform.position.z <= front;
	}

	// every text in sight (rich text tags left out), then the board from rank 8
	static void screen()
	{
		if (Noodle.Gdpr.UI.GdprConsentPopupWindow.IsShowing) Console.WriteLine("privacy popup: may the game and its ads track you? (consent yes|no)");
		foreach (var go in EngineLoop.objects.Where(o => o.activeInHierarchy && seen(o)))
		{
			var t = go.GetComponent<TextMeshPro>();
			// Hidden texts give an empty string and are skipped; "<b>undo</b>\nnow" prints as
			// "undo | now".
			string shown = t == null || t.color.a == 0 ? "" : Regex.Replace(t.text ?? "", "<[^>]*>", "").Trim().Replace("\n", " | ");
			if (shown != "") Console.WriteLine(go.name + ": " + shown);
		}
		// Squares are indexed rank * 8 + file, so rank 7 prints first. White is positive and upper
		// case, black negative and lower case, and 1 to 6 pick from PNBRQK, so -2 prints 'n'.
		var squares = EngineLoop.Find("board").GetComponent<cgChessBoardScript>().theBoard.squares;
		for (int rank = 7; rank >= 0; rank--)
			Console.WriteLine(string.Concat(Enumerable.Range(rank * 8, 8).Select(i => squares[i] == 0 ? '.'
				: squares[i] > 0 ? "PNBRQK"[squares[i] - 1] : char.ToLower("PNBRQK"[-squares[i] - 1]))));
		// the squares whose colour shows a look other than their start look, by cgSquareScript.lookColors
		string[] looks = { "start", "legal move", "last move", "check", "selected", "taken" };
		// A square's look is the index of its exact colour in lookColors; 0, the start look, and
		// -1, a colour not in the list, are both left out.
		var shownLooks = EngineLoop.objects.Select(o => o.GetComponent<cgSquareScript>()).Where(q => q != null).OrderBy(q => q.cell)
			.Select(q => (q.name, look: Array.IndexOf(q.lookColors, q.myRenderer.color)))
			.Where(q => q.look > 0).Select(q => q.name + " " + looks[q.look]);
		if (shownLooks.Any()) Console.WriteLine("squares: " + string.Join(", ", shownLooks));
	}
}
