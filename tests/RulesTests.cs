using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules that play rests on, through the game's own classes: Grid, LoadVars and Levels.</summary>
public class RulesTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "game-rules-" + Guid.NewGuid().ToString("N"));

	public RulesTests()
	{
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
		Engine.Reset(1);
	}

	public void Dispose()
	{
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	static Grid BoardOf(int[,] colours)
	{
		Grid grid = new GameObject("board").AddComponent<Grid>();
		grid.init();
		grid.initLock();
		for (int x = 0; x < G.rows; x++)
		{
			for (int y = 0; y < G.cols; y++)
			{
				CubeScript cube = new GameObject("cube").AddComponent<CubeScript>();
				cube.setNum(x, y);
				cube.num = colours[x, y];
				cube.transform.localPosition = new Vector3(x * G.g, y * G.g, 0f);
				grid.grid[x, y] = cube;
			}
		}
		grid.ClearVisitedList();
		return grid;
	}

	[Fact]
	public void NeighboursStayOnTheBoardSkipLockedAndVisitedCells()
	{
		Grid grid = BoardOf(new int[10, 10]);
		Assert.Equal(2, grid.GetNeighbours(grid.grid[0, 0]).Length);
		Assert.Equal(3, grid.GetNeighbours(grid.grid[9, 4]).Length);
		grid.ClearVisitedList();
		grid.locks[5, 6] = 1;
		CubeScript[] middle = grid.GetNeighbours(grid.grid[5, 5]);
		Assert.Equal(3, middle.Length);
		Assert.DoesNotContain(grid.grid[5, 6], middle);
		Assert.Contains(grid.grid[4, 5], middle);
		Assert.Empty(grid.GetNeighbours(grid.grid[5, 5]));
		grid.grid[0, 1] = null;
		Assert.Single(grid.GetNeighbours(grid.grid[0, 0]));
	}

	[Fact]
	public void HitTestFindsTheCubeWhoseOpenBoxHoldsThePoint()
	{
		Grid grid = BoardOf(new int[10, 10]);
		Assert.Same(grid.grid[2, 3], grid.checkCube(new Vector2(2 * 73 + 36, 3 * 73 - 36)));
		Assert.Null(grid.checkCube(new Vector2(2 * 73 + 36.5f, 3 * 73)));
		Assert.Null(grid.checkCube(new Vector2(-40, 0)));
		grid.grid[4, 4] = null;
		Assert.Null(grid.checkCube(new Vector2(4 * 73, 4 * 73)));
	}

	[Fact]
	public void HeartsAreSpentAddedAndRechargedOneEvery900Seconds()
	{
		LoadVars vars = LoadVars.Instance;
		vars.Init();
		Assert.Equal(5, Vars.heart);
		Assert.Equal("FULL", vars.getFillTime());
		vars.useHeart();
		Assert.Equal(4, PlayerPrefs.GetInt("heart"));
		Assert.InRange(Vars.lastHeartChargeTime, vars.curTimeToInt() - 2, vars.curTimeToInt());
		Assert.Equal("15:00", vars.getFillTime());
		vars.addHeart();
		Assert.Equal(0, Vars.lastHeartChargeTime);

		Vars.heart = 1;
		Vars.lastHeartChargeTime = vars.curTimeToInt() - 1900;
		Assert.Equal("0:00", vars.getFillTime());
		Assert.Equal(3, Vars.heart);
		Assert.Equal(3, PlayerPrefs.GetInt("heart"));
		Assert.InRange(Vars.lastHeartChargeTime, vars.curTimeToInt() - 102, vars.curTimeToInt() - 100);
		Vars.lastHeartChargeTime -= 3 * 900;
		vars.getChargeHeartCount();
		Assert.Equal(5, Vars.heart);
		Assert.Equal(0, Vars.lastHeartChargeTime);
		vars.addHeart();
		Assert.Equal("+1", vars.getFillTime());
		Assert.Equal(6, PlayerPrefs.GetInt("heart"));
	}

	[Fact]
	public void StarsAndScoresSurviveSavingAndLoading()
	{
		LoadVars vars = LoadVars.Instance;
		vars.Init();
		Vars.star[1] = 3;
		Vars.star[2] = 1;
		Vars.score[2] = 1234;
		Vars.star[300] = 2;
		Vars.score[300] = 77;
		vars.saveStar();
		vars.saveScore();
		Vars.star[2] = 0;
		Vars.score[2] = 0;
		vars.Init();
		Assert.Equal(1, Vars.star[2]);
		Assert.Equal(3, Vars.star[1]);
		Assert.Equal(1234, Vars.score[2]);
		Assert.Equal(2, Vars.star[300]);
		Assert.Equal(77, Vars.score[300]);
		Assert.Equal(0, Vars.score[3]);
	}

	[Fact]
	public void LevelFileBecomesCubesLimitAndTargets()
	{
		Levels.Instance.Load(900);
		Assert.Equal("TIME", Vars.limitData["limit"].ToString());
		Assert.Equal("75", Vars.limitData["limitCount"].ToString());
		Assert.Equal(4, Vars.limitData.Count);
		Assert.Equal("5", Vars.targetData["maxColor"].ToString());
		Assert.Equal("93", Vars.targetData["target_2"].ToString());
		Assert.Equal(new int[] { -6, 1, 2, 3, 4, 5, 0, 0, 0, 9 }, Row(0));
		Assert.Equal(new int[10], Row(1));
		Assert.Equal(new int[] { -1, -2, -3, -4, -5, 0, 0, 0, 0, 0 }, Row(2));
		Assert.Equal(new int[10], Row(9));
	}

	static int[] Row(int line)
	{
		int[] row = new int[10];
		for (int i = 0; i < 10; i++) row[i] = Levels.cubes[line, i];
		return row;
	}
}
