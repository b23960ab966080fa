/*
 * Shows the continue offer when a level runs out of turns or time, with a 10-second countdown. If
 * the countdown reaches zero, or the close button is pressed, it calls manager.continueNo; the yes
 * button calls manager.continueYes 0.2 s later. The label text depends on panel_UI.isTurnMode and
 * the country string.
 */
using UnityEngine;

public class Panel_continue : MonoBehaviour {

    public GameManager manager;

    public UILabel title;
    public UILabel script;

    Vector3 hidePos = new Vector3(5000, 0, 0);

    // Use this for initialization
    void Start () {
        hide();
	}
	
    void show()
    {
        transform.localPosition = Vector3.zero;
        
        // Setting t to 10 arms the countdown in Update. Every exit path sets t back to 0, so the
        // timeout cannot fire after a choice has been made.
        t = 10f;
        timeTxt.text = ((int)t).ToString();
        timeGuage.fillAmount = 0;

        if (manager.panel_UI.isTurnMode)
        {
            title.text = "주어진 턴을 모두 사용 하였습니다.";
            script.text = "5번의 턴을 더 사용 할 수 있습니다.";

            if (Singleton<NativeManager>.Instance.country.Contains("KR"))
            {
                title.text = "주어진 턴을 모두 사용 하였습니다.";
                script.text = "5번의 턴을 더 사용 할 수 있습니다.";
            }
            else
            {
                title.text = "You are out of turns.";
                script.text = "Play on with 5 extra turns.";
            }
        }
        else
        {
            title.text = "주어진 시간을 모두 사용 하였습니다.";
            script.text = "10초의 시간을 더 사용 할 수 있습니다.";

            if (Singleton<NativeManager>.Instance.country.Contains("KR"))
            {
                title.text = "주어진 시간을 모두 사용 하였습니다.";
                script.text = "10초의 시간을 더 사용 할 수 있습니다.";
            }
            else
            {
                title.text = "You are out of time.";
                script.text = "10 additional seconds.";
            }
        }
    }

    public UILabel timeTxt;
    public UISprite timeGuage;
    float t;

    void Update()
    {

       


        if (t > 0)
        {
            t -= Time.deltaTime;
            // Clamping to 0 keeps the label from showing a negative number, and hideClick runs
            // only once.
            if (t < 0)
            {
                t = 0;
                hideClick();
            }
            timeTxt.text = ((int)t).ToString();
            // The gauge drains from 1 to 0 over ten seconds. At t = 7.5 the label shows 7 and the
            // fill is 0.75.
            timeGuage.fillAmount = t / 10;
        }
    }

    void hideClick()
    {
        t = 0;
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        manager.continueNo();
        Invoke("hide", 0.2f);
    }

    public void hide()
    {
        t = 0;
        transform.localPosition = hidePos;
    }

    void yesClick()
    {
        t = 0;
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
        Invoke("continueYes", 0.2f);
    }

    void continueYes()
    {
        manager.continueYes();
    }



}
