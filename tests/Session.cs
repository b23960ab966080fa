using System;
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

	public static bool Parked(string name) { return Math.Abs(Find(name).transform.position.x) >= 1500; }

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

	/// <summary>Taps the first cell (column by column, bottom up) whose group of same colours reaches the size.</summary>
	public bool TapGroup(int size = 2, Func<CubeScript, bool> where = null)
	{
		Grid grid = Board;
		for (int x = 0; x < G.rows; x++)
		{
			for (int y = 0; y < G.cols; y++)
			{
				CubeScript cube = grid.grid[x, y];
				if (cube == null || grid.locks[x, y] != 0 || cube.isSkull || cube.isRandom || (where != null && !where(cube))) continue;
				if (Group(grid, x, y) >= size)
				{
					Tap(x, y);
					return true;
				}
			}
		}
		return false;
	}

	public void Tap(int x, int y)
	{
		Run("tap " + Player.CellX(x) + " " + Player.CellY(y), "wait 2");
	}

	/// <summary>The size of the same-coloured group at a cell, as the board shows it.</summary>
	public static int Group(Grid grid, int x, int y)
	{
		int colour = grid.grid[x, y].num;
		bool[,] seen = new bool[G.rows, G.cols];
		int count = 0;
		System.Collections.Generic.Stack<(int, int)> open = new System.Collections.Generic.Stack<(int, int)>();
		open.Push((x, y));
		while (open.Count > 0)
		{
			(int cx, int cy) = open.Pop();
			if (cx < 0 || cy < 0 || cx >= G.rows || cy >= G.cols || seen[cx, cy]) continue;
			if (grid.grid[cx, cy] == null || grid.locks[cx, cy] != 0 || grid.grid[cx, cy].num != colour) continue;
			seen[cx, cy] = true;
			count++;
			open.Push((cx + 1, cy));
			open.Push((cx - 1, cy));
			open.Push((cx, cy + 1));
			open.Push((cx, cy - 1));
		}
		return count;
	}

	public void Dispose()
	{
		if (Directory.Exists(Data)) Directory.Delete(Data, true);
	}
}
