using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, on a fresh data folder, and drives it by the host's commands.
public static class Play
{
	public static void Start(bool firstLaunch = false, bool gdpr = false)
	{
		Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory("game").FullName);
		Environment.SetEnvironmentVariable("GAME_GDPR", gdpr ? "1" : null);
		if (!firstLaunch)
		{
			EngineLoop.Reset();
			PlayerPrefs.SetInt("firstLaunch", 1);
			PlayerPrefs.Save();
		}
		Launch();
	}

	// the app quit and started again on the same data folder
	public static void Relaunch()
	{
		Program.Quit();
		Launch();
	}

	static void Launch()
	{
		NoodleBackHandler.backHandlerInstance = null;
		Program.Launch();
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Execute(command);
	}

	// what `screen` prints
	public static string Screen()
	{
		var console = Console.Out;
		var shown = new StringWriter();
		Console.SetOut(shown);
		try { Do("screen"); }
		finally { Console.SetOut(console); }
		return shown.ToString();
	}

	public static GameObject Find(string name) { return EngineLoop.Find(name); }

	public static string Text(string name) { return Find(name).GetComponent<TMPro.TextMeshPro>().text; }

	public static bool Said(string text) { return EngineLoop.said.Any(line => line.Contains(text)); }

	public static cgChessBoardScript Board { get { return Find("board").GetComponent<cgChessBoardScript>(); } }

	public static bool On(string name)
	{
		GameObject go = Find(name);
		return go.activeInHierarchy && go.transform.lossyScale.y != 0;
	}

	// a legal move of the side to move after which the game goes on whatever the answer
	public static cgSimpleMove SafeMove()
	{
		cgBoard board = Board.theBoard;
		return board.findLegalMoves(board.whiteTurnToMove).First(m =>
		{
			board.move(m);
			var replies = board.findLegalMoves(board.whiteTurnToMove);
			bool on = replies.Count > 0 && replies.All(r => { board.move(r); bool any = board.findLegalMoves(board.whiteTurnToMove).Count > 0; board.revertLastMove(); return any; });
			board.revertLastMove();
			return on;
		});
	}

	// that move touched square by square, as the player would
	public static cgSimpleMove PlayAnyMove()
	{
		cgSimpleMove move = SafeMove();
		Do("tap " + cgGlobal.CellNameFromIndex(move.from), "tap " + cgGlobal.CellNameFromIndex(move.to));
		return move;
	}
}
