/*
 * Drives the end-of-level screen. A win shows a short preview, records the stage, adds a heart,
 * and 2 s later hides the panel and calls manager.winScoreCheck. nextMotion then shows the full
 * frame, using isWin to pick the win or lose layout. An adventure loss shows a failure preview,
 * greys out retry when no hearts are left and later calls manager.continueCheck. A time attack
 * loss shows the score and best score and fetches a ranking over the network.
 */
using UnityEngine;
using System.Collections;

using SA.Common.Util;
using SA.Common.Pattern;


public class Panel_gameEnd : MonoBehaviour {

    public GameManager manager;

    public GameObject frame_preview;
    public GameObject frame;

    public GameObject nextBtn;
    public GameObject retryBtn;
    public GameObject menuBtn;

    public GameObject clearObj;
    public UISprite charImg;

    public UISprite star1;
    public UISprite star2;
    public UISprite star3;

    public UILabel stageTxt;
    public UILabel resultTxt;
    public UILabel heartNotTxt;
    /// <summary>
    /// Set by winNext or loseNext, and read by nextMotion to choose the win or lose layout.
    /// </summary>
    bool isWin;

    public GameObject winObj;
    public GameObject loseObj;
    public GameObject timeAttackObj;
    public GameObject catObj;
    public UILabel scoreTxt;
    public UILabel highScoreTxt;
    public UISprite newImg;

    public GameObject rank_1;
    public GameObject rank_2;
    public GameObject rank_3;

    public GameObject winPopEffect;

    public UILabel timeAttackHighScore;
    public UISprite timeAttackIsNew;

    public UILabel moreHeartTxt;

    Vector3 hidePos = new Vector3(5000, 0, 0);

    // Use this for initialization
    void Start()
    {
        // Time attack widgets start hidden, and only lose turns them on in time attack mode.
        timeAttackObj.SetActive(false);
        hide();
       

        if (Singleton<NativeManager>.Instance.country.Contains("KR"))
        {
            moreHeartTxt.text = "하트가 부족합니다.";
        }
        else
        {
            moreHeartTxt.text = "You need more heart.";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }



    void hideClick()
    {

        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("hide", 0.2f);

    }

    public void show()
    {
        transform.localPosition = Vector3.zero;

    }

    public void hide()
    {
        // hide also clears the no-heart warning that lose turns on.
        heartNotTxt.enabled = false;
        transform.localPosition = hidePos;

    }

    void win()
    {


        // Stars and ranking rows are reset here. starMotion fills the stars and MyCallback shows
        // the rows.
        star1.spriteName = "star_bg__bg";
        star2.spriteName = "star_bg__bg";
        star3.spriteName = "star_bg__bg";

        rank_1.SetActive(false);
        rank_2.SetActive(false);
        rank_3.SetActive(false);

 

        stageTxt.text = "LEVEL " + Vars.curStage;
        resultTxt.text = "level Clear";

        nextBtn.SetActive(true);
        // The win gives back a heart, the only way hearts return in this scene, so retry is usable
        // again after a lose with no hearts.
        retryBtn.GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
        retryBtn.transform.FindChild("img").GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
        retryBtn.GetComponent<BoxCollider>().enabled = true;
        // The win layout places three buttons at x = -170, 0 and 170. lose uses two, at -110 and
        // 110.
        nextBtn.transform.localPosition = new Vector3(170, -305, 0);
        retryBtn.transform.localPosition = new Vector3(0, -305, 0);
        menuBtn.transform.localPosition = new Vector3(-170, -305, 0);

        // No next button is offered on the last stage.
        if (Vars.curStage == Vars.maxStage)
        {
            nextBtn.SetActive(false);
        }



        charImg.spriteName = "hero_clear_1";
        charImg.MakePixelPerfect();
        clearObj.SetActive(true);

        // setStage and addHeart on LoadVars each run once per win.
        Singleton<LoadVars>.Instance.setStage(Vars.curStage);

        Singleton<LoadVars>.Instance.addHeart();

        Singleton<AudioManager>.Instance.StopMusic();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_win"), 0.5f);


        // The small preview frame goes on screen while the main frame is parked at y = 2000 until
        // nextMotion.
        frame_preview.transform.localPosition = new Vector3(0, 0, 0);
        frame_preview.animation.Play("Panel_In");
        frame.transform.localPosition = new Vector3(0, 2000, 0);
        show();
        // winNext runs 2 s later, while the preview is showing.
        Invoke("winNext", 2f);

    }

    void winNext()
    {
        isWin = true;
        transform.localPosition = hidePos;
        frame_preview.transform.localPosition = new Vector3(0, 2000, 0);
        // The panel stays hidden after this until nextMotion runs.
        manager.winScoreCheck();
    }

    void nextMotion()
    {
        if (isWin)
        {
            winObj.SetActive(true);
            catObj.SetActive(false);
            loseObj.SetActive(false);

            scoreTxt.text = manager.panel_UI.getScore().ToString();

            // Only a score above the stored best is saved. Stars are recounted only in that case
            // and stored only if higher, so a saved star count never falls.
            if (Vars.score[Vars.curStage] < manager.panel_UI.getScore())
            {
                Vars.score[Vars.curStage] = manager.panel_UI.getScore();
                Singleton<LoadVars>.Instance.saveScore();
                newImg.enabled = true;

                // Each threshold reached adds a star. With thresholds of 1000, 2000 and 3000, a
                // score of 2500 gives 2.
                int starCount = 0;
                if (manager.panel_UI.getScore() >= manager.panel_UI.starScore_1)
                {
                    starCount++;
                }
                if (manager.panel_UI.getScore() >= manager.panel_UI.starScore_2)
                {
                    starCount++;
                }
                if (manager.panel_UI.getScore() >= manager.panel_UI.starScore_3)
                {
                    starCount++;
                }

                if (Vars.star[Vars.curStage] < starCount)
                {
                    Vars.star[Vars.curStage] = starCount;
                    Singleton<LoadVars>.Instance.saveStar();
                }
            }
            else
            {
                // When the score is not a new best, the NEW badge is hidden. A new best shows it
                // again.
                newImg.enabled = false;
                catObj.SetActive(true);
            }



            // starMotion uses this play's score, so the stars shown can be fewer than the stage's
            // saved stars.
            StartCoroutine(starMotion());


            // Shows the stored best, which already holds this score if it was a new best.
            highScoreTxt.text = Vars.score[Vars.curStage].ToString();
            show();
            frame.transform.localPosition = new Vector3(0, 0, 0);
            frame.animation.Play("Panel_In");
        }
        else
        {
            winObj.SetActive(false);
            loseObj.SetActive(true);
            show();
            frame.transform.localPosition = new Vector3(0, 0, 0);
            frame.animation.Play("Panel_In");
        }
    }


    void MyCallback(string str)
    {
        // Expects records split by '|', each with at least three ',' fields: an id whose part
        // before '@' picks the avatar, then a nickname and a score. The text after the last '|' is
        // skipped.
        string[] strArr = str.Split('|');



        // Rows 0, 1 and 2 fill rank_1, rank_2 and rank_3 in order.
        for (int i = 0; i < strArr.Length - 1; i++)
        {
            string[] strArr2 = strArr[i].Split(',');

            GameObject target = null;

            if (i == 0)
            {
                rank_1.SetActive(true);
                target = rank_1;
            }
            else if (i == 1)
            {
                rank_2.SetActive(true);
                target = rank_2;
            }
            else if (i == 2)
            {
                rank_3.SetActive(true);
                target = rank_3;
            }

            string str2 = strArr2[0].Split('@')[0];
            // The StringToBinary output is read as a base-2 number. Modulo 23 plus 1 gives a
            // sprite suffix from 1 to 23 for non-negative values: for example, 50 gives 50 % 23 +
            // 1 = 5, so unknown_5.
            int num = System.Convert.ToInt32(Singleton<LoadVars>.Instance.StringToBinary(str2), 2);
            int result = num % 23 + 1;
            target.GetComponent<UISprite>().spriteName = "unknown_" + result;


            target.transform.FindChild("nickTxt").GetComponent<UILabel>().text = strArr2[1];
            target.transform.FindChild("scoreTxt").GetComponent<UILabel>().text = strArr2[2];


        }



    }


    IEnumerator starMotion()
    {

        // Waits 0.5 s before the first star, then 0.3 s after each star that is reached.
        yield return new WaitForSeconds(0.5f);

        if (manager.panel_UI.getScore() >= manager.panel_UI.starScore_1)
        {
            star1.spriteName = "star_bg_fill";
            star1.animation.Play("starEffect");

            // Each reached star spawns a pop effect as a child of this panel, placed at the star's
            // local position plus winObj's local position.
            GameObject pop = NGUITools.AddChild(this.gameObject, winPopEffect);

            pop.transform.localPosition = star1.transform.localPosition + winObj.transform.localPosition;

            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_star1"), 0.5f);
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            star1.spriteName = "star_bg__bg";
        }

        if (manager.panel_UI.getScore() >= manager.panel_UI.starScore_2)
        {
            star2.spriteName = "star_bg_fill";
            star2.animation.Play("starEffect");

            GameObject pop = NGUITools.AddChild(this.gameObject, winPopEffect);

            pop.transform.localPosition = star2.transform.localPosition + winObj.transform.localPosition;

            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_star2"), 0.5f);
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            star2.spriteName = "star_bg__bg";
        }

        if (manager.panel_UI.getScore() >= manager.panel_UI.starScore_3)
        {
            star3.spriteName = "star_bg_fill";
            star3.animation.Play("starEffect");

            GameObject pop = NGUITools.AddChild(this.gameObject, winPopEffect);

            pop.transform.localPosition = star3.transform.localPosition + winObj.transform.localPosition;
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_star3"), 0.5f);
        }
        else
        {
            star3.spriteName = "star_bg__bg";
        }

        yield return new WaitForSeconds(0.1f);
    }

    void loseNext()
    {
        isWin = false;
        transform.localPosition = hidePos;
        frame_preview.transform.localPosition = new Vector3(0, 2000, 0);
        // After the failure preview, control passes to manager.continueCheck.
        manager.continueCheck();
    }

    IEnumerator loadRanking()
    {
     
        string loadRankUrl = "http://ranking.example/PopBubble/save.php?state=timeRankSingle&timeScore=" + manager.panel_UI.getScore();
        WWW timeRankWWW = new WWW(loadRankUrl);
        yield return timeRankWWW;
        // The response body is parsed as an integer and shown plus one. For example, a body of 4
        // displays RANKING : 5.
        resultTxt.text = "RANKING : " + (int.Parse(timeRankWWW.text) + 1);

    }




    void lose()
    {


        // Time attack shows the score, hides the stars and plays the win sound instead of the lose
        // sound.
        if (Vars.mode == Vars.MODE.TIMEATTACK)
        {
            stageTxt.text = "SCORE : " + manager.panel_UI.getScore().ToString();
            resultTxt.text = "RANKING : -";

            charImg.spriteName = "hero_clear_1";
            charImg.MakePixelPerfect();
            star1.enabled = false;
            star2.enabled = false;
            star3.enabled = false;

            clearObj.SetActive(true);

            Singleton<AudioManager>.Instance.StopMusic();
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_win"), 0.5f);



            timeAttackObj.SetActive(true);
            timeAttackHighScore.text = manager.panel_UI.getScore().ToString();
            // The time attack best is saved only when beaten, and the NEW mark follows the same
            // test.
            if (Vars.timeModeBestScore < manager.panel_UI.getScore())
            {
                timeAttackIsNew.enabled = true;
                Vars.timeModeBestScore = manager.panel_UI.getScore();
                PlayerPrefs.SetInt("timeModeBestScore", Vars.timeModeBestScore);
            }
            else
            {
                timeAttackIsNew.enabled = false;
            }

            // No loseNext is scheduled in time attack, so the panel stays on the preview frame.
            frame_preview.animation.Play("Panel_In");
            StartCoroutine(loadRanking());
        }
        else
        {
            stageTxt.text = "LEVEL " + Vars.curStage;
            resultTxt.text = "level Failed";

            charImg.spriteName = "hero_fail_1";
            charImg.MakePixelPerfect();
            clearObj.SetActive(false);

            Singleton<AudioManager>.Instance.StopMusic();
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_lose"), 0.5f);

            // With no hearts left, retry is greyed and its collider turned off, because retry
            // spends a heart.
            if (Vars.heart == 0)
            {
                heartNotTxt.enabled = true;
                retryBtn.GetComponent<UISprite>().color = new Color(0.6f, 0.6f, 0.6f, 1);
                retryBtn.transform.FindChild("img").GetComponent<UISprite>().color = new Color(0.6f, 0.6f, 0.6f, 1);
                retryBtn.GetComponent<BoxCollider>().enabled = false;
            }

            frame_preview.transform.localPosition = new Vector3(0, 0, 0);
            frame_preview.animation.Play("Panel_In");
            frame.transform.localPosition = new Vector3(0, 2000, 0);
            Invoke("loseNext", 2f);
        }

        // Both branches end with the two-button layout and show the panel.
        nextBtn.SetActive(false);
        retryBtn.transform.localPosition = new Vector3(110, -305, 0);
        menuBtn.transform.localPosition = new Vector3(-110, -305, 0);

        show();



    }

    void nextClick()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("next", 0.2f);
    }

    void next()
    {
        // An interstitial plays only when one is loaded and Vars.playTime is at least 3.
        if (Singleton<AdMobManager>.Instance.IsInterstisialsAdReady && Vars.playTime >= 3)
        {
            Singleton<AdMobManager>.Instance.ShowInterstitialAd();
        }
        hide();
        
    
        // Moving on costs a heart except in time attack.
        if (Vars.mode != Vars.MODE.TIMEATTACK)
        {
            Singleton<LoadVars>.Instance.useHeart();
        }
        manager.nextPlay();
    }

    void retryClick()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("retry", 0.2f);
    }

    void retry()
    {

        if (Singleton<AdMobManager>.Instance.IsInterstisialsAdReady && Vars.playTime >= 3)
        {
            Singleton<AdMobManager>.Instance.ShowInterstitialAd();
        }
        hide();
        // Retrying always costs a heart, in any mode.
        Singleton<LoadVars>.Instance.useHeart();
        manager.replay();
    }

    void menuClick()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("gotoMenu", 0.2f);
    }

    void gotoMenu()
    {
        // The menu exits through the manager, and this panel is not hidden first.
        manager.exitGame();
    }





}
