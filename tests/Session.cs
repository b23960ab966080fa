using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One run of the game in the stand-in player, with its own data folder (so its own PlayerPrefs) and
/// its output kept for the checks. Commands are the player's typed commands.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly StringWriter Output = new StringWriter();
	public readonly Player Player;
	public readonly string Data;

	public Session(string data = null)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
		Player = new Player(Output, 7);
		Player.Start();
	}

	/// <summary>A returning player: progress saved before this run starts.</summary>
	public static Session Returning(int clearStage, int gold = 0, int tutorials = 10)
	{
		Session s = new Session();
		PlayerPrefs.SetInt("firstPlay", 1);
		PlayerPrefs.SetInt("heart", 5);
		PlayerPrefs.SetInt("snd", 1);
		PlayerPrefs.SetInt("bgm", 1);
		PlayerPrefs.SetInt("clearStage", clearStage);
		PlayerPrefs.SetInt("gold", gold);
		PlayerPrefs.SetInt("tuto_adv", tutorials);
		PlayerPrefs.SetInt("tuto_time", 1);
		PlayerPrefs.SetString("date", DateTime.Now.ToString("yyyy/MM/dd"));
		return s;
	}

	public void Run(params string[] commands)
	{
		foreach (string c in commands) Player.Run(c);
	}

	public string Log { get { return Output.ToString(); } }

	/// <summary>The log written since the mark, for checks on one step.</summary>
	public string Since(int mark) { return Log.Substring(mark); }

	public static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active " + name);
		return go;
	}

	/// <summary>A direct child of a named object, active or not.</summary>
	public static GameObject Child(string name, string child) { return Find(name).transform.FindChild(child).gameObject; }

	public static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }

	public static string Text(string name, string child) { return Child(name, child).GetComponent<UILabel>().text; }

	public static string Sprite(string name) { return Find(name).GetComponent<UISprite>().spriteName; }

	public static string Sprite(string name, string child) { return Child(name, child).GetComponent<UISprite>().spriteName; }

	public static bool Parked(string name)
	{
		Vector3 p = Find(name).transform.position;
		return Math.Abs(p.x) >= 1500 || Math.Abs(p.y) >= 1500;
	}

	/// <summary>From Title to the map, then a tap on the stage's button through the map background.</summary>
	public void OpenStage(int stage)
	{
		if (GameObject.Find("MenuManager") == null) Run("wait 2");
		Run("wait 1");
		Vector3 p = Player.ScreenPoint(Find("stage_" + stage));
		Run("click mapBg " + p.x + " " + p.y);
	}

	/// <summary>Opens the stage, starts it and waits until the board has dropped in and play begins.</summary>
	public void Play(int stage)
	{
		OpenStage(stage);
		Run("click playBtn", "wait 6");
	}

	public Grid Board { get { return Find("GameManager").GetComponent<Grid>(); } }

	/// <summary>Taps a cell of the smallest (or the largest) group of at least min cubes that passes the check.</summary>
	public bool TapGroup(int min = 2, Func<List<CubeScript>, bool> where = null, bool largest = false)
	{
		Grid grid = Board;
		List<CubeScript> best = null;
		for (int x = 0; x < G.rows; x++)
		{
			for (int y = 0; y < G.cols; y++)
			{
				CubeScript cube = grid.grid[x, y];
				if (cube == null || grid.locks[x, y] != 0 || cube.isSkull || cube.isRandom) continue;
				List<CubeScript> group = Group(grid, x, y);
				if (group.Count >= min && (best == null || (largest ? group.Count > best.Count : group.Count < best.Count)) && (where == null || where(group))) best = group;
			}
		}
		if (best == null) return false;
		Tap(best[0].x, best[0].y);
		return true;
	}

	public void Tap(int x, int y)
	{
		Run("tap " + Player.CellX(x) + " " + Player.CellY(y), "wait 2");
	}

	/// <summary>The same-coloured group at a cell, as the board shows it.</summary>
	public static List<CubeScript> Group(Grid grid, int x, int y)
	{
		int colour = grid.grid[x, y].num;
		List<CubeScript> group = new List<CubeScript>();
		Stack<CubeScript> open = new Stack<CubeScript>();
		open.Push(grid.grid[x, y]);
		while (open.Count > 0)
		{
			CubeScript c = open.Pop();
			if (c == null || group.Contains(c) || grid.locks[c.x, c.y] != 0 || c.num != colour) continue;
			group.Add(c);
			if (c.x > 0) open.Push(grid.grid[c.x - 1, c.y]);
			if (c.x < G.rows - 1) open.Push(grid.grid[c.x + 1, c.y]);
			if (c.y > 0) open.Push(grid.grid[c.x, c.y - 1]);
			if (c.y < G.cols - 1) open.Push(grid.grid[c.x, c.y + 1]);
		}
		return group;
	}

	public static string Turns { get { return Text("Panel_UI", "timeCount"); } }

	public static int Score { get { return int.Parse(Text("Panel_UI", "totalScoreTxt")); } }

	/// <summary>Plays a tutorial as a new user would: the hand when it shows, else the background.</summary>
	public void Tutorial(Func<bool> done)
	{
		for (int i = 0; i < 40 && !done(); i++)
		{
			if (Player.Click("hand") || Player.Click("bgColl")) Run("wait 1.6");
			else Run("wait 0.5");
		}
	}

	public void Dispose()
	{
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
	}
}
