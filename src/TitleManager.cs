/*
 * Runs the title screen: init sets up the LoadVars and NativeManager singletons and shows the
 * start prompt. One second later it logs an analytics start event and loads the Main scene. The
 * account methods fetch or show the player id.
 */
using UnityEngine;
using SA.Common.Pattern;

public class TitleManager : MonoBehaviour {

	public GameObject accountPanel,loadingObj;
	public UILabel txt;
	public BoxCollider coll;
	public GameObject bg,all;

	void Start(){
		accountPanel.SetActive(false);
		init();

		// Scales against a 5:3 height-to-width base; for a 1920x1080 portrait screen, s is about
		// 1.778, screenWid is 0.9375 and x is 360.
		float wid = 5f/3f;
		float s = (float)Screen.height / Screen.width;
		Vars.screenWid = (wid / s);
		bg.transform.localScale = new Vector3(Vars.screenWid, 1f,1f);

		float x = 384f * Vars.screenWid;
		all.transform.localPosition = new Vector3(x-20,525f,0f);
	}

	void init(){
		Singleton<LoadVars>.Instance.Init();

		// This runs before Start computes Vars.screenWid, so Start applies the scale again.
		bg.transform.localScale = new Vector3(Vars.screenWid, 1f,1f);
		Singleton<NativeManager>.Instance.Init();

		Invoke("startPlay",1f);
			
		next();
	}

	void checkId(){
		if(Vars.id.Length <= 1){
			Singleton<NativeManager>.Instance.Read_Account();
		}else{
			accountAccess(Vars.id);
		}
	}

	void requestAccount(){
		accountPanel.SetActive(true);
	}

	void reAccount(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),0.5f);
		accountPanel.SetActive(false);
		Singleton<NativeManager>.Instance.Read_Account();
	}

	void accountAccess(string str){
		txt.text = str;
		loadingObj.SendMessage("loading");
		next();
	}

	void next(){
		loadingObj.SendMessage("ready");
		coll.enabled = true;
	}

	void startPlay(){
		AndroidGoogleAnalytics.instance.SendEvent("Start", Singleton<NativeManager>.Instance.country, "1", 1);
		Application.LoadLevel("Main");
	}
}
