/*
 * Fills a stage button: setStage shows the stage number and, when Vars.star for that stage is
 * nonzero, the matching star_N sprite; locked hides the star and shows LOCK.
 */
using UnityEngine;

public class BtnScript : MonoBehaviour {
    public UILabel txt;
    public UISprite starImg;


    void setStage(int stageNum)
    {
        txt.text = stageNum.ToString();

        int num =  Vars.star[stageNum];

        if (num == 0)
        {
            starImg.enabled = false;
        }
        else
        {
            starImg.enabled = true;
            starImg.spriteName = "star_" + num.ToString();
            starImg.MakePixelPerfect();
        }
        
    }

    void locked()
    { 
        starImg.enabled = false;
        txt.text = "LOCK";
    }
}
