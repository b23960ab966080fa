/*
 * Shows the info panel for one adventure stage. setStage fills in the stage number, the limit type
 * and count, the score goal, up to four targets, and the saved stars and score from Vars, then
 * moves the panel on screen. Starting the game spends a heart and loads the Game scene; with no
 * hearts, it hides the panel and tells the menu manager instead. MyCallback fills up to three
 * ranking rows from a string delimited by '|' and ','.
 */
using UnityEngine;

public class Panel_stageSelect : MonoBehaviour
{

    public MenuManager manager;

    public UILabel stageTxt;
    public UILabel limitTxt;
    public UILabel scoreTxt;
    public UILabel stageScoreTxt;

    public UISprite star_1;
    public UISprite star_2;
    public UISprite star_3;
    public UISprite limitMode;

    public GameObject frame;
    public GameObject target_1;
    public GameObject target_2;
    public GameObject target_3;
    public GameObject target_4;

    public GameObject rank_1;
    public GameObject rank_2;
    public GameObject rank_3;

    /// <summary>
    /// The panel is hidden by moving it off screen to the left.
    /// </summary>
    Vector3 hidePos = new Vector3(-3000, 0, 0);

    // Use this for initialization
    void Start()
    {
        hide();

        if (Singleton<NativeManager>.Instance.country.Contains("KR"))
        {
            startTxt.text = "게임 시작";
        }
        else
        {
            startTxt.text = "Start";
        }
    }

    void hideClick()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("hide", 0.2f);
    }

    public void hide()
    {
        Vars.state = Vars.STATE.MENU;
        transform.localPosition = hidePos;
    }

    void show()
    {
        transform.localPosition = Vector3.zero;
    }

    void setStage(int stageNum)
    {
        Vars.mode = Vars.MODE.ADVENTURE;
        stageTxt.text = "STAGE " + stageNum;
        
        // The limit icon is chosen by substring. A limit text with neither TIME nor TURN keeps the
        // previous icon.
        if (Vars.limitData["limit"].ToString().Contains("TIME"))
        {
            limitMode.spriteName = "timeIcon";
        }
        else if (Vars.limitData["limit"].ToString().Contains("TURN"))
        {
            limitMode.spriteName = "moveIcon";
        }

        limitTxt.text = Vars.limitData["limitCount"].ToString();

        G.maxColor = int.Parse(Vars.targetData["maxColor"].ToString());
        scoreTxt.text = Vars.targetData["score"].ToString();
        setTarget(target_1, Vars.targetData["target_1"].ToString());
        setTarget(target_2, Vars.targetData["target_2"].ToString());
        setTarget(target_3, Vars.targetData["target_3"].ToString());
        setTarget(target_4, Vars.targetData["target_4"].ToString());

        // Stars and the best score come from Vars.curStage, not stageNum, so curStage must already
        // match the stage being shown.
        if (Vars.star[Vars.curStage] >= 1)
        {
            star_1.spriteName = "star_bg_fill";
        }
        else
        {
            star_1.spriteName = "star_bg__bg";
        }

        if (Vars.star[Vars.curStage] >= 2)
        {
            star_2.spriteName = "star_bg_fill";
        }
        else
        {
            star_2.spriteName = "star_bg__bg";
        }

        if (Vars.star[Vars.curStage] >= 3)
        {
            star_3.spriteName = "star_bg_fill";
        }
        else
        {
            star_3.spriteName = "star_bg__bg";
        }

        stageScoreTxt.text = Vars.score[Vars.curStage].ToString();

        transform.localPosition = Vector3.zero;
        frame.animation.Play("Panel_In");

		// Ranking rows stay hidden until MyCallback fills them.
		rank_1.SetActive (false);
		rank_2.SetActive (false);
		rank_3.SetActive (false);

    }

	void MyCallback(string str)
	{
		string[] strArr = str.Split('|');

		
		for (int i = 0; i < strArr.Length - 1; i ++)
		{
			string[] strArr2 = strArr[i].Split(',');

			GameObject target = null;

			if(i == 0)
			{
				rank_1.SetActive(true); 
				target = rank_1;
			}
			else if(i == 1)
			{
				rank_2.SetActive(true);
				target = rank_2;
			}
			else if(i == 2)
			{
				rank_3.SetActive(true);
				target = rank_3;
			}

			// The base-2 value modulo 23 plus 1 picks unknown_1 to unknown_23 for non-negative
			// values.
			string str2 = strArr2[0].Split('@')[0];
			int num = System.Convert.ToInt32(Singleton<LoadVars>.Instance.StringToBinary(str2), 2);
			int result = num % 23 + 1;
			target.GetComponent<UISprite>().spriteName = "unknown_" + result;


			target.transform.FindChild ("nickTxt").GetComponent<UILabel> ().text = strArr2[1];
			target.transform.FindChild ("scoreTxt").GetComponent<UILabel> ().text = strArr2[2];


		}

		

	}

    /// <summary>
    /// Target codes: the first digit is the kind and the rest is the count. 0 hides the slot, 312
    /// shows bricks_3 with x12, and a leading 9, as in 95, shows the skull with 5/5.
    /// </summary>
    void setTarget(GameObject obj, string str)
    {
        if (int.Parse(str) == 0)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);

            if (int.Parse(str.Substring(0, 1)) == 9)
            {
                obj.transform.FindChild("targetImg").GetComponent<UISprite>().spriteName = "skull";
                obj.transform.FindChild("targetTxt").GetComponent<UILabel>().text = str.Substring(1, str.Length - 1) + "/" + str.Substring(1, str.Length - 1);
            }
            else
            {
                obj.transform.FindChild("targetImg").GetComponent<UISprite>().spriteName = "bricks_" + str.Substring(0, 1);
                obj.transform.FindChild("targetTxt").GetComponent<UILabel>().text = "x" + str.Substring(1, str.Length - 1);
            }

        }


    }

    public UILabel startTxt;

    void startGame()
    {
        
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);

       

        // A heart is spent only when one is available, and before the scene loads.
        if (Vars.heart > 0)
        {
            Singleton<LoadVars>.Instance.useHeart();
            Application.LoadLevel("Game");
        }
        else
        {
            hide();
            manager.notEoughHeart();
        }
       
    }
}
