/*
 * Tests that drive the Title and Main scenes through Session's typed commands, then check
 * PlayerPrefs, label and sprite values and the output log. Each test builds its own Session,
 * either fresh or returning with saved progress, and assigns it to s before running commands.
 * Panel visibility is judged by Session.Parked, which treats a panel moved far off screen as
 * hidden. The Dispose method below removes that session's data folder after each test.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The Title and Main scenes, played through the player's commands.</summary>
public class TitleMainTests : IDisposable
{
	/// <summary>
	/// Every test assigns this before any step that can fail, so Dispose always has a session to
	/// clean up.
	/// </summary>
	Session s;

	public void Dispose() { s.Dispose(); }

	[Fact]
	public void LaunchLoadsFirstRunDataWiresThePlugInsAndOpensTheMap()
	{
		s = new Session();
		// At half a second the title shows and first-run defaults are saved, but Main is not
		// loaded yet. The later wait of 0.6 takes the run to about 1.1 seconds, by which point
		// analytics has started and Main has loaded.
		s.Run("wait 0.5");
		Assert.Equal("TOUCH TO START", Session.Text("loadingObj", "txt"));
		Assert.Equal(5, PlayerPrefs.GetInt("heart"));
		Assert.Equal(1, PlayerPrefs.GetInt("snd"));
		Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
		Assert.True(NativeManager.Instance.isInited);
		Assert.True(Singleton<AdMobManager>.Instance.IsInterstisialsAdReady);
		Assert.Contains("country : ", s.Log);
		Assert.DoesNotContain("scene: Main", s.Log);
		s.Run("wait 0.6");
		Assert.Contains("analytics: Start", s.Log);
		Assert.Contains("scene: Main", s.Log);
	}

	[Fact]
	public void AccountFromAndroidIsSavedAndNullMakesAPlayerId()
	{
		s = new Session();
		// The short wait lets the title start before the account message arrives. The nickname
		// saved is the part of the account before the at sign.
		s.Run("wait 0.1", "send androidMng ReceiveAccount bob@example.com");
		Assert.Equal("bob@example.com", PlayerPrefs.GetString("id"));
		Assert.Equal("bob", PlayerPrefs.GetString("nick"));
		// The restart2 message opens the account panel instead of saving an id. Clicking
		// accountBtn removes the panel, and then clicking coll shows the saved id in the title
		// label.
		s.Run("send androidMng ReceiveAccount restart2");
		Assert.True(Session.Find("accountPanel").activeSelf);
		s.Run("click accountBtn");
		Assert.Null(GameObject.Find("accountPanel"));
		s.Run("click coll");
		Assert.Equal("bob@example.com", Session.Text("TitleManager", "txt"));
		// A null account makes an id of eight digits followed by "@player". The nickname is those
		// first eight digits.
		s.Run("send androidMng ReceiveAccount null");
		Assert.Matches("^[0-9]{8}@player$", PlayerPrefs.GetString("id"));
		Assert.Equal(PlayerPrefs.GetString("id").Substring(0, 8), PlayerPrefs.GetString("nick"));
	}

	[Fact]
	public void MapShowsOpenStagesStarsHeartsAndKeys()
	{
		s = Session.Returning(3, gold: 42);
		// getStar holds one comma-separated count per stage, and the entry at index n belongs to
		// stage n. Here stage 1 gets 3 (star_3), stage 2 gets 1 and stage 3 gets 0, so stage 3's
		// star image is disabled.
		PlayerPrefs.SetString("getStar", "0,3,1,0,");
		s.Run("wait 2");
		Assert.Equal("star_3", Session.Sprite("stage_1", "starImg"));
		Assert.False(Session.Child("stage_3", "starImg").GetComponent<UISprite>().enabled);
		// With clearStage 3, stage 4 is the current stage and stage 5 has no button at all.
		Assert.Equal("stage_current", Session.Sprite("stage_4"));
		Assert.Null(GameObject.Find("stage_5"));
		Assert.Equal(Session.Find("stage_4").transform.localPosition.y - 630, Session.Find("currentPoint").transform.localPosition.y);
		Assert.Equal("5", Session.Text("heartTxt"));
		Assert.Equal("42", Session.Text("goldTxt"));
		Assert.Equal("FULL", Session.Text("heartTimeTxt"));
		// Alpha1 takes one heart, so 5 becomes 4, and starts the recharge timer, which reads 14 or
		// 15 minutes after a second. Alpha2 brings the hearts back to full, and Alpha0 resets
		// clearStage to 0.
		s.Run("key Alpha1", "wait 1");
		Assert.Equal("4", Session.Text("heartTxt"));
		Assert.Matches("^1[45]:[0-9][0-9]$", Session.Text("heartTimeTxt"));
		s.Run("key Alpha2", "wait 1");
		Assert.Equal("FULL", Session.Text("heartTimeTxt"));
		s.Run("key Alpha0");
		Assert.Equal(0, PlayerPrefs.GetInt("clearStage"));
	}

	[Fact]
	public void StageSelectShowsTheStageAndHidesAgain()
	{
		s = Session.Returning(3);
		// Stage 2's saved score of 1500 appears on the panel alongside its fixed goal values, and
		// its 2 stars fill star_2 but not star_3.
		PlayerPrefs.SetString("getStar", "0,0,2,0,");
		PlayerPrefs.SetString("getScore", "0,0,1500,0,");
		s.OpenStage(2);
		Assert.False(Session.Parked("Panel_stageSelect"));
		Assert.Equal("STAGE 2", Session.Text("Panel_stageSelect", "stageTxt"));
		Assert.Equal("moveIcon", Session.Sprite("limitMode"));
		Assert.Equal("22", Session.Text("Panel_stageSelect", "limitTxt"));
		Assert.Equal("620", Session.Text("Panel_stageSelect", "scoreTxt"));
		Assert.Equal("x6", Session.Text("target_1", "targetTxt"));
		Assert.Equal("bricks_3", Session.Sprite("target_1", "targetImg"));
		Assert.Equal("star_bg_fill", Session.Sprite("star_2"));
		Assert.Equal("star_bg__bg", Session.Sprite("star_3"));
		Assert.Equal("1500", Session.Text("Panel_stageSelect", "stageScoreTxt"));
		s.Run("click stageClose", "wait 0.5");
		Assert.True(Session.Parked("Panel_stageSelect"));
		s.OpenStage(1);
		s.Run("key Escape");
		Assert.True(Session.Parked("Panel_stageSelect"));
		// A tap on the map background at a spot taken from LoadVars button entry 4 must not reopen
		// the panel.
		s.Run("click mapBg " + (LoadVars.Instance.btnPosX[4] + 384) + " " + (LoadVars.Instance.btnPosY[4] + 2100));
		Assert.True(Session.Parked("Panel_stageSelect"));
	}

	[Fact]
	public void StartSpendsAHeartAndWithoutHeartsOffersTheHeartShop()
	{
		s = Session.Returning(0);
		s.OpenStage(1);
		s.Run("click playBtn");
		Assert.Contains("scene: Game", s.Log);
		Assert.Equal(4, PlayerPrefs.GetInt("heart"));

		s.Dispose();
		s = Session.Returning(0);
		PlayerPrefs.SetInt("heart", 0);
		// The charge time is set to now so that no heart comes back while the test runs.
		PlayerPrefs.SetInt("lastHeartChargeTime", LoadVars.Instance.curTimeToInt());
		s.OpenStage(1);
		s.Run("click playBtn");
		Assert.DoesNotContain("scene: Game", s.Log);
		Assert.False(Session.Parked("Panel_notEnough"));
		Assert.Equal("Fill heart", Session.Text("buyTxt"));
		s.Run("click buyBtn");
		Assert.False(Session.Parked("Panel_heartShop"));
		Assert.Equal("0 / 5", Session.Text("Panel_heartShop", "heartTxt"));
	}

	[Fact]
	public void HeartShopFillsForElevenGoldOrSendsToTheGoldShop()
	{
		// Starting with 15 gold, filling from 2 hearts to 5 leaves 4 gold, so a fill costs 11.
		// After one heart is taken away, 4 gold is not enough, so the shop closes and the
		// not-enough panel offers the gold shop.
		s = Session.Returning(0, gold: 15);
		PlayerPrefs.SetInt("heart", 2);
		PlayerPrefs.SetInt("lastHeartChargeTime", LoadVars.Instance.curTimeToInt());
		s.Run("wait 2", "click heartBtn", "click fillObj");
		Assert.Equal(5, PlayerPrefs.GetInt("heart"));
		Assert.Equal(4, PlayerPrefs.GetInt("gold"));
		Assert.Equal("4", Session.Text("goldTxt"));
		s.Run("key Alpha1", "wait 1", "click fillObj");
		Assert.Equal(4, PlayerPrefs.GetInt("heart"));
		Assert.True(Session.Parked("Panel_heartShop"));
		Assert.False(Session.Parked("Panel_notEnough"));
		s.Run("click buyBtn");
		Assert.False(Session.Parked("Panel_goldShop"));
	}

	[Fact]
	public void GoldPurchaseIsCancelledUnpaidAndAddsGoldOnlyWhenPaid()
	{
		s = Session.Returning(0, gold: 5);
		s.Run("wait 2", "click goldBtn", "click goldBtn3", "wait 0.5");
		Assert.Contains("billing: purchase gold_110 cancelled", s.Log);
		Assert.Equal("Buy cancelled.\nTry again.", Session.Text("Panel_goldShop", "resultTxt"));
		Assert.Equal(5, PlayerPrefs.GetInt("gold"));
		Assert.Equal("5", Session.Text("goldTxt"));

		// Once Paid is set, the same button completes the purchase, and 5 gold becomes 115.
		AndroidInAppPurchaseManager.Client.Paid = true;
		s.Run("wait 2", "click goldBtn3", "wait 0.5");
		Assert.Equal(115, PlayerPrefs.GetInt("gold"));
		Assert.Equal("115", Session.Text("goldTxt"));
	}

	[Fact]
	public void ItemShopSellsPacksForGoldPerTab()
	{
		// Traced from 60 gold: three item_1 cost 20 (leaving 40), one item_2 costs 15 (leaving
		// 25), and three item_3 cost 22 (leaving 3). The final buy with 3 gold leaves gold at 3
		// and opens the not-enough panel.
		s = Session.Returning(0, gold: 60);
		s.Run("wait 2", "click shopBtn", "click btn_2");
		Assert.Equal(3, PlayerPrefs.GetInt("item_1"));
		Assert.Equal(40, PlayerPrefs.GetInt("gold"));
		Assert.Equal("40", Session.Text("Panel_itemShop", "goldTxt"));
		s.Run("click tap_2");
		Assert.Equal("but_shop_tab_2", Session.Sprite("tap_2"));
		Assert.Equal("15", Session.Text("Panel_itemShop", "coseTxt_1"));
		s.Run("click btn_1");
		Assert.Equal(1, PlayerPrefs.GetInt("item_2"));
		Assert.Equal(25, PlayerPrefs.GetInt("gold"));
		s.Run("click tap_3", "click btn_2");
		Assert.Equal(3, PlayerPrefs.GetInt("item_3"));
		Assert.Equal(3, PlayerPrefs.GetInt("gold"));
		s.Run("click btn_1");
		Assert.Equal(3, PlayerPrefs.GetInt("gold"));
		Assert.True(Session.Parked("Panel_itemShop"));
		Assert.False(Session.Parked("Panel_notEnough"));
	}

	[Fact]
	public void DailyRouletteGivesTheRewardUnderTheWheel()
	{
		s = Session.Returning(0, gold: 10);
		// An old saved date makes the daily button appear. Spinning the wheel stores today's date,
		// and after exitBtn the button is gone.
		PlayerPrefs.SetString("date", "2000/01/01");
		s.Run("wait 2", "click dailyBtn", "wait 1.5", "click startBtn", "wait 2", "click startBtn", "wait 8");
		Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), PlayerPrefs.GetString("date"));
		float angle = Session.Child("Panel_roullet", "panel").transform.localEulerAngles.z;
		// The wheel is cut into eight 45-degree slices. For example, an angle of 100 gives
		// (int)(100/45) + 1 = 3, so the reward is "You have 3 golds." and gold goes from 10 to 13.
		int slice = (int)(angle / 45) + 1;
		string[] rewards = { "You have a heart.", "You have firestorm, rainbow, magicstar.", "You have 3 golds.", "You have a heart.", "You have a rainbow.", "You have a firestorm.", "You have a magicstar.", "You have a gold." };
		Assert.Equal(rewards[slice - 1], Session.Text("Panel_roullet", "getItemTxt"));
		int gold = slice == 3 ? 13 : slice == 8 ? 11 : 10;
		Assert.Equal(gold, PlayerPrefs.GetInt("gold"));
		s.Run("click exitBtn", "wait 1");
		Assert.Null(GameObject.Find("dailyBtn"));
	}

	[Fact]
	public void ExitPanelShowsTheBannerAndYesQuits()
	{
		s = Session.Returning(0);
		s.Run("wait 2", "key Escape");
		Assert.False(Session.Parked("Panel_exit"));
		Assert.True(Singleton<AdMobManager>.Instance.bannerVisible);
		s.Run("click noBtn", "wait 0.5");
		Assert.True(Session.Parked("Panel_exit"));
		Assert.False(Singleton<AdMobManager>.Instance.bannerVisible);
		// Answering yes from a reopened exit panel sets the player's Quit flag.
		s.Run("key Escape", "click yesBtn", "wait 0.5");
		Assert.True(s.Player.Quit);
	}

	[Fact]
	public void SoundAndMusicTogglesAreSavedAndSilenceTheAudio()
	{
		s = Session.Returning(0);
		s.Run("wait 2", "click soundBtn");
		Assert.Equal("option_4", Session.Sprite("soundBtn"));
		Assert.Equal(0, PlayerPrefs.GetInt("snd"));
		// The mark is taken after sound is switched off, so the checks only cover clicks made
		// while effects are silent.
		int mark = s.Log.Length;
		s.Run("click shopBtn", "click bgmBtn");
		Assert.DoesNotContain("sound: snd_", s.Since(mark));
		Assert.Contains("sound: bgm_main muted", s.Since(mark));
		Assert.Equal("option_5", Session.Sprite("bgmBtn"));
		Assert.Equal(0, PlayerPrefs.GetInt("bgm"));
		s.Run("click soundBtn", "click bgmBtn");
		Assert.Contains("sound: bgm_main unmuted", s.Since(mark));
		Assert.Contains("sound: snd_btn", s.Since(mark));
	}
}
