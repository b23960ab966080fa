using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A stage, played through the player from Title.</summary>
public class GameTests : IDisposable
{
	Session s;

	public void Dispose() { s.Dispose(); }

	static bool Showing(string panel) { return !Session.Parked(panel); }

	[Fact]
	public void TapPopsAGroupScoresAfterTheTweenRefillsAndSpendsATurn()
	{
		s = Session.Returning(1);
		s.Play(2);
		Assert.Contains("sound: snd_ready", s.Log);
		Assert.Contains("sound: snd_start", s.Log);
		Assert.Equal("22", Session.Turns);
		Grid grid = s.Board;
		CubeScript lone = null;
		for (int x = 0; x < G.rows && lone == null; x++)
		{
			for (int y = 0; y < G.cols && lone == null; y++)
			{
				if (Session.Group(grid, x, y).Count == 1) lone = grid.grid[x, y];
			}
		}
		s.Tap(lone.x, lone.y);
		Assert.Equal("noMatch", lone.animation.clip);
		Assert.Equal("22", Session.Turns);

		CubeScript start = grid.grid[0, 0];
		int size = 0;
		for (int x = 0; x < G.rows && size < 2; x++)
		{
			for (int y = 0; y < G.cols && size < 2; y++)
			{
				size = Session.Group(grid, x, y).Count;
				start = grid.grid[x, y];
			}
		}
		s.Run("tap " + Player.CellX(start.x) + " " + Player.CellY(start.y), "wait 0.3");
		Assert.Equal(0, Session.Score);
		s.Run("wait 2");
		Assert.Equal(5 * size * size, Session.Score);
		Assert.Equal("21", Session.Turns);
		Assert.Equal(100, Enumerable.Range(0, 100).Count(i => grid.grid[i / 10, i % 10] != null && grid.nums[i / 10, i % 10] > 0));
	}

	[Fact]
	public void TutorialOfStageOnePlaysToItsEndAndIsSaved()
	{
		s = new Session();
		s.Play(1);
		int mark = s.Log.Length;
		s.Run("click hand", "wait 2");
		Assert.DoesNotContain("snd_combo", s.Since(mark));
		s.Run("click hand", "wait 0.5");
		Assert.Contains("sound: snd_combo_1", s.Since(mark));
		Assert.Equal("combo_1", Session.Sprite("comboEffect(Clone)", "img"));
		s.Run("wait 1.5");
		s.Tutorial(() => PlayerPrefs.GetInt("tuto_adv") == 1);
		Assert.Equal(1, PlayerPrefs.GetInt("tuto_adv"));
		Assert.False(Vars.isTuto);
		Assert.False(Vars.pause);
	}

	[Theory]
	[InlineData(3, 1, 2)]
	[InlineData(4, 2, 3)]
	[InlineData(5, 3, 4)]
	[InlineData(12, 4, 5)]
	[InlineData(15, 5, 6)]
	[InlineData(18, 6, 7)]
	[InlineData(31, 7, 8)]
	[InlineData(81, 8, 9)]
	[InlineData(151, 9, 10)]
	public void EachLaterTutorialRunsOnceToTutoTouch(int stage, int before, int after)
	{
		s = Session.Returning(stage - 1, tutorials: before);
		s.Play(stage);
		Assert.True(Vars.isTuto);
		s.Tutorial(() => PlayerPrefs.GetInt("tuto_adv") == after);
		Assert.Equal(after, PlayerPrefs.GetInt("tuto_adv"));
		s.Run("wait 0.5");
		Assert.False(Vars.isTuto);
		Assert.False(Vars.pause);
	}

	[Fact]
	public void WinningStageOneClearsItsTargetsSavesStarsAndTurnsTheRestIntoMeteors()
	{
		s = new Session();
		s.Play(1);
		s.Tutorial(() => PlayerPrefs.GetInt("tuto_adv") == 1);
		Assert.True(Session.Child("adventureTarget_1", "clear").GetComponent<UISprite>().enabled);
		Assert.False(Session.Child("adventureTarget_2", "clear").GetComponent<UISprite>().enabled);
		Assert.Equal(4, PlayerPrefs.GetInt("heart"));
		int turns = int.Parse(Session.Turns);
		s.Tap(7, 1);
		Assert.True(Session.Child("adventureTarget_2", "clear").GetComponent<UISprite>().enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("clearStage"));
		Assert.Equal(5, PlayerPrefs.GetInt("heart"));
		s.Run("wait 40");
		Assert.True(Showing("Panel_gameEnd"));
		Assert.Equal("level Clear", Session.Text("Panel_gameEnd", "resultTxt"));
		int score = int.Parse(Session.Text("Panel_gameEnd", "scoreTxt"));
		Assert.True(score >= 1645 + 1000 * (turns - 1), "score " + score);
		Assert.Equal(score, Vars.score[1]);
		Assert.Equal(3, Vars.star[1]);
		Assert.StartsWith("0,3,", PlayerPrefs.GetString("getStar"));
		Assert.Equal("star_bg_fill", Session.Sprite("Panel_gameEnd", "star3"));
	}

	[Fact]
	public void OutOfTurnsOffersAContinueForSevenGoldThenTheLosePanelAndRetry()
	{
		s = Session.Returning(1, gold: 10);
		s.Play(2);
		for (int i = 0; i < 30 && !Showing("Panel_continue"); i++) s.TapGroup();
		Assert.Equal("You are out of turns.", Session.Text("Panel_continue", "title"));
		s.Run("click continueYes", "wait 3.5");
		Assert.Equal(3, PlayerPrefs.GetInt("gold"));
		Assert.Equal("5", Session.Turns);
		Assert.Contains("analytics: Continue 2 1 0", s.Log);
		for (int i = 0; i < 10 && !Showing("Panel_continue"); i++) s.TapGroup();
		s.Run("wait 11");
		Assert.True(Session.Parked("Panel_continue"));
		Assert.True(Session.Find("loseObj").activeSelf);
		Assert.Equal("level Failed", Session.Text("Panel_gameEnd", "resultTxt"));
		Assert.Equal(4, PlayerPrefs.GetInt("heart"));
		s.Run("click retryBtn", "wait 1");
		Assert.Equal(3, PlayerPrefs.GetInt("heart"));
		Assert.Equal("22", Session.Turns);
	}

	[Fact]
	public void AContinuedWinAfterAZeroHeartLoseOffersRetryAgain()
	{
		s = Session.Returning(10, gold: 10);
		PlayerPrefs.SetInt("heart", 1);
		PlayerPrefs.SetInt("lastHeartChargeTime", LoadVars.Instance.curTimeToInt());
		s.Play(11);
		for (int i = 0; i < 30 && !Showing("Panel_continue"); i++) s.TapGroup();
		Assert.False(Session.Find("retryBtn").GetComponent<BoxCollider>().enabled);
		s.Run("click continueYes", "wait 3.5");
		for (int i = 0; i < 5 && Session.Parked("Panel_gameEnd"); i++) s.TapGroup(2, null, true);
		s.Run("wait 30");
		Assert.Equal("level Clear", Session.Text("Panel_gameEnd", "resultTxt"));
		Assert.Equal(1, Vars.heart);
		Assert.True(s.Player.Click("retryBtn"));
	}

	[Fact]
	public void ABoardWithNoChainLeftEndsTheRound()
	{
		s = Session.Returning(1);
		s.Play(2);
		Grid grid = s.Board;
		CubeScript start = Enumerable.Range(0, 100).Select(c => grid.grid[c / 10, c % 10]).First(c => Session.Group(grid, c.x, c.y).Count > 1);
		s.Run("tap " + Player.CellX(start.x) + " " + Player.CellY(start.y));
		for (int i = 0; i < 60; i++)
		{
			for (int c = 0; c < 100; c++)
			{
				if (grid.grid[c / 10, c % 10] != null) grid.grid[c / 10, c % 10].num = 1 + (c / 10 + c % 10) % 2;
			}
			s.Run("wait 0.05");
		}
		Assert.True(Showing("Panel_continue"));
	}

	/// <summary>Plays the stage with the largest groups until the result panel shows.</summary>
	void Win(int stage)
	{
		s.Play(stage);
		for (int i = 0; i < 25 && Session.Parked("Panel_gameEnd"); i++) s.TapGroup(2, null, true);
		s.Run("wait 30");
		Assert.Equal("level Clear", Session.Text("Panel_gameEnd", "resultTxt"));
	}

	[Fact]
	public void NextLoadsTheFollowingStageInTheSameScene()
	{
		s = Session.Returning(4);
		Win(5);
		Assert.Equal(5, PlayerPrefs.GetInt("clearStage"));
		int mark = s.Log.Length;
		s.Run("click nextBtn", "wait 6");
		Assert.DoesNotContain("scene:", s.Since(mark));
		Assert.Equal(6, Vars.curStage);
		Assert.Equal("stage 6", Session.Text("Panel_UI", "stageTxt"));
		Assert.Equal("26", Session.Turns);
		Assert.Equal(4, PlayerPrefs.GetInt("heart"));
		Assert.Equal(3, G.maxColor);
		Assert.True(Session.Parked("Panel_gameEnd"));
	}

	[Fact]
	public void IceBreaksInAPoppedGroupAndARandomBlockTakesAColour()
	{
		s = Session.Returning(14);
		s.Play(15);
		CubeScript[] iced = null;
		Assert.True(s.TapGroup(2, g => (iced = g.Where(c => c.isIce).ToArray()).Length > 0));
		Assert.All(iced, c => Assert.False(c.isIce));
		Assert.All(iced, c => Assert.Same(c, s.Board.grid[c.x, c.y]));

		s.Dispose();
		s = Session.Returning(17);
		s.Play(18);
		Grid grid = s.Board;
		CubeScript random = grid.grid[5, 9];
		Assert.True(random.isRandom);
		Assert.True(s.TapGroup(2, g => g.Any(c => Math.Abs(c.x - 5) + Math.Abs(c.y - 9) == 1)));
		Assert.False(random.isRandom);
		Assert.InRange(random.num, 1, G.maxColor);
	}

	[Fact]
	public void SkullsCountAtTheBottomAndABombEndsTheRoundWithoutAContinue()
	{
		s = Session.Returning(80);
		PlayerPrefs.SetInt("item_1", 1);
		s.Play(81);
		Assert.True(s.Board.grid[2, 1].isSkull);
		Assert.Equal("0/2", Session.Text("adventureTarget_1", "tagetCount_1"));
		s.Run("click item_1");
		s.Tap(2, 0);
		s.Run("wait 2");
		Assert.Equal("1/2", Session.Text("adventureTarget_1", "tagetCount_1"));
		Assert.Single(Enumerable.Range(0, 100), i => s.Board.grid[i / 10, i % 10].isSkull);
		Vars.curStage = 900;
		Session.Find("GameManager").GetComponent<GameManager>().nextPlay();
		s.Run("wait 6");
		s.TapGroup();
		s.Run("wait 2");
		Assert.Equal("2/2", Session.Text("adventureTarget_2", "tagetCount_1"));
		Assert.True(Session.Child("adventureTarget_2", "clear").GetComponent<UISprite>().enabled);

		s.Dispose();
		s = Session.Returning(11);
		s.Play(12);
		CubeScript bomb = s.Board.grid[2, 9];
		Assert.True(bomb.isBoom);
		s.TapGroup(2, g => !g.Any(c => c.isBoom));
		Assert.Equal("8", bomb.bombCount.text);
		for (int i = 0; i < 12 && !s.Log.Contains("snd_boom"); i++) s.TapGroup(2, g => !g.Any(c => c.isBoom));
		s.Run("wait 6");
		Assert.Equal("level Failed", Session.Text("Panel_gameEnd", "resultTxt"));
		Assert.True(Session.Parked("Panel_continue"));
	}

	[Fact]
	public void LockNullAndEmptyCellsTakeNoTap()
	{
		s = Session.Returning(150);
		s.Play(151);
		Grid grid = s.Board;
		Assert.Equal(1, grid.locks[3, 4]);
		Assert.Equal(8, grid.lockImg.Cast<GameObject>().Count(o => o != null));
		s.Tap(3, 4);
		Assert.Equal("noMatch", grid.grid[3, 4].animation.clip);
		Assert.Equal(0, Session.Score);

		foreach (int stage in new int[] { 100, 120 })
		{
			s.Dispose();
			s = Session.Returning(stage - 1);
			s.Play(stage);
			grid = s.Board;
			int x = stage == 100 ? 4 : 5, y = stage == 100 ? 0 : 5;
			Assert.False(grid.grid[x, y].img.enabled);
			s.Tap(x, y);
			Assert.NotEqual("noMatch", grid.grid[x, y].animation.clip);
			Assert.Equal(stage == 100 ? "21" : "30", Session.Turns);
			s.TapGroup(2, null, true);
			Assert.Equal(stage == 100 ? 2 : 3, grid.locks[x, y]);
			Assert.False(grid.grid[x, y].img.enabled);
		}
	}

	[Fact]
	public void BoostersArmUseAndSellForGold()
	{
		s = Session.Returning(1, gold: 10);
		PlayerPrefs.SetInt("item_1", 1);
		PlayerPrefs.SetInt("item_2", 1);
		PlayerPrefs.SetInt("item_3", 1);
		s.Play(2);
		Grid grid = s.Board;
		s.Run("click item_1");
		Assert.Equal("item_window_enable", Session.Sprite("item_1"));
		s.Run("click item_1");
		Assert.Equal("item_window", Session.Sprite("item_1"));
		s.Run("click item_1", "click cancelBtn", "wait 0.5");
		Assert.Equal("item_window", Session.Sprite("item_1"));
		s.Run("click item_1");
		s.Tap(0, 0);
		Assert.Equal(0, PlayerPrefs.GetInt("item_1"));
		Assert.Equal(5, Session.Score);
		Assert.Equal("22", Session.Turns);

		CubeScript centre = grid.grid[4, 4];
		s.Run("click item_2");
		s.Tap(4, 4);
		for (int x = 3; x <= 5; x++)
		{
			for (int y = 3; y <= 5; y++) Assert.Equal(centre.num, grid.grid[x, y].num);
		}

		s.Run("click item_3");
		s.Tap(0, 9);
		Assert.False(Session.Parked("colorChangerPanel"));
		int colour = grid.grid[0, 9].num == 2 ? 1 : 2;
		s.Run("click brick_" + colour, "wait 1");
		Assert.Equal(colour, grid.grid[0, 9].num);
		Assert.Equal(0, PlayerPrefs.GetInt("item_3"));

		s.Run("click item_1");
		Assert.False(Session.Parked("Panel_boosterShop"));
		s.Run("click btn_1");
		Assert.Equal(1, PlayerPrefs.GetInt("item_1"));
		Assert.Equal(3, PlayerPrefs.GetInt("gold"));
		s.Run("click boosterClose", "wait 0.5", "click item_2", "click btn_1");
		Assert.Equal(3, PlayerPrefs.GetInt("gold"));
		Assert.False(Session.Parked("Panel_notEnough"));
		s.Run("click buyBtn");
		Assert.False(Session.Parked("Panel_goldShop"));
	}

	[Fact]
	public void PauseStopsPlayAndExitsToTheMapWithAnAd()
	{
		s = Session.Returning(1);
		s.Play(2);
		s.Run("key Escape");
		Assert.False(Session.Parked("Panel_exit"));
		Assert.True(Vars.pause);
		s.Run("click noBtn", "wait 0.5");
		Assert.True(Session.Parked("Panel_exit"));
		Assert.False(Vars.pause);
		s.Run("click pauseBtn", "wait 0.5");
		Assert.False(Session.Parked("Panel_exit"));
		s.Run("click yesBtn", "wait 0.5");
		Assert.Contains("ad: interstitial shown", s.Log);
		Assert.EndsWith("scene: Main", s.Log.Split("\n").Last(l => l.StartsWith("scene:")).Trim());
	}

	[Fact]
	public void AnInterstitialShowsAfterAGameEndOnceThreeRoundsWerePlayed()
	{
		s = Session.Returning(36);
		s.Play(37);
		for (int round = 1; round <= 3; round++)
		{
			s.Run("wait 90");
			Assert.True(Session.Find("loseObj").activeSelf);
			int mark = s.Log.Length;
			s.Run("click retryBtn", "wait 1");
			Assert.Equal(round == 3, s.Since(mark).Contains("ad: interstitial shown"));
		}
	}
}
