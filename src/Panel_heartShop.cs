/*
 * Heart store panel. It shows hearts against the maximum with a gauge and a countdown, refreshed
 * each second by MenuManager.checkHeart, and trades 11 gold for a full refill.
 */
using UnityEngine;

public class Panel_heartShop : MonoBehaviour
{
	//상점 - 하트
	public MenuManager manager;
	public UILabel heartTxt;
	public UILabel timeTxt;
	public UISprite guage;
	public GameObject fillObj;
	
	public GameObject frame;
	Vector3 hidePos = new Vector3(2000, 0, 0);
	
	void Start () {
		setHeart ();
		hide();
	}
	void hideClick(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		Invoke("hide", 0.2f);
	}
	public void show(){
		transform.localPosition = Vector3.zero;
		frame.animation.Play("Panel_In");
	}
	public void hide(){
		Vars.state = Vars.STATE.MENU;
		transform.localPosition = hidePos;
	}
	
	public void setHeart(){
		heartTxt.text = Vars.heart.ToString() + " / " + Vars.maxHeart.ToString();
		if (Vars.heart >= Vars.maxHeart) {
			timeTxt.text = "MAX";
			// Each heart takes 35 units of gauge, so the full width of 175 equals five hearts.
			guage.width = 175;
			fillObj.SetActive(false);
		}
		else{
			guage.width = Vars.heart * 35;
			timeTxt.text = "+1  in  " + LoadVars.Instance.getFillTime();
			fillObj.SetActive(true);
		}
	}

	void fillHeart(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		// A refill resets the charge timer and saves both values. When gold is short, this panel
		// is hidden before the not-enough prompt sets MENU_NOT, so hide's MENU does not overwrite
		// that state.
		if (Vars.gold >= 11)
		{
			manager.fillHeart(11);
			Vars.heart  = Vars.maxHeart;
			Vars.lastHeartChargeTime = 0;
			PlayerPrefs.SetInt("heart", Vars.heart);
			PlayerPrefs.SetInt("lastHeartChargeTime", Vars.lastHeartChargeTime);
			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidGoogleAnalytics.instance.SendEvent("FillHeart" , Vars.clearStage.ToString(), "1", 0);
			}
		}
		else{
			hide();
			manager.notEoughGold ();
		}
	}
}
