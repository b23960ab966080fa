/*
 * Gold store panel. A click picks a pack index, and after a short delay either a store purchase
 * starts or, off Android or in test mode, the pack is granted at once. buyComplete, buyCancel and
 * buyFailed each show a result message for 1.5 seconds in state MENU_GOLD_RESULT, clear buyIdx and
 * then return to MENU_GOLD.
 */
using UnityEngine;
using SA.Common.Pattern;

public class Panel_goldShop : MonoBehaviour
{
	public GameObject resultPanel;
	public GameObject frame;
	public UILabel resultTxt;
	
	/// <summary>
	/// Pack chosen by the last click, from 1 to 5; reset to 0 by every result handler.
	/// </summary>
	int buyIdx = 0;
	
	Vector3 hidePos = new Vector3(3000, 0, 0);
	
	void Start ()
	{
		hide ();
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
		// Closing also clears the pause flag and, inside the game, tells GameManager that the gold
		// shop closed.
		Vars.pause = false;//팝업 일시정지 포기
		Vars.state = Vars.STATE.MENU;
		resultPanel.SetActive (false);
		transform.localPosition = hidePos;
		if(GameObject.Find("GameManager")){
			GameObject.Find("GameManager").SendMessage ("closeGold");
		}
	}
	
	void buyGoldClick(GameObject obj){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		// The pack number is the single character at index 7 of the button's name.
		buyIdx = int.Parse (obj.name.Substring (7, 1));
		Invoke ("buyGold", 0.2f);
		
	}
	
	void buyGold(){
		if (Application.platform == RuntimePlatform.Android && Vars.test == false) {
			//해당 골드가 몇 개인지
			string str = string.Empty;

			// An index outside 1 to 5 leaves the product id empty.
			switch (buyIdx) {
			case 1:
				str = "gold_20";
				break;
			case 2:
				str = "gold_50";
				break;
			case 3:
				str = "gold_110";
				break;
			case 4:
				str = "gold_400";
				break;
			case 5:
				str = "gold_700";
				break;
			}
			Singleton<NativeManager>.Instance.Purchase (str, gameObject);
		}
		else{
			buyComplete();
		}
	}
	
	void buyComplete(){
		//구매한 만큼 (필요한 만큼) 골드가 증가해주고 UI에서 바꿔주기.
		switch (buyIdx) {
		case 1:
			LoadVars.Instance.addGold(20);
			break;
		case 2:
			LoadVars.Instance.addGold(50);
			break;
		case 3:
			LoadVars.Instance.addGold(110);
			break;
		case 4:
			LoadVars.Instance.addGold(400);
			break;
		case 5:
			LoadVars.Instance.addGold(700);
			break;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidGoogleAnalytics.instance.SendEvent("BuyGold" , buyIdx.ToString(), "1", 0);
		}
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_itembuy"), 0.5f);
		
		resultPanel.SetActive (true);
		resultTxt.text = "구매가 완료되었습니다.\n감사합니다.";
		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			resultTxt.text = "구매가 완료되었습니다.\n감사합니다.";
		} else {
			resultTxt.text = "Buy complete!\nThank you.";
		}
		buyIdx = 0;
		// MenuManager's Escape handling has no branch for this state, so Escape is ignored while
		// the result is showing.
		Vars.state = Vars.STATE.MENU_GOLD_RESULT;
		Invoke("resultHide", 1.5f);
		// Refreshes the menu's gold label when the menu scene is present.
		if(GameObject.Find("MenuManager")){
			GameObject.Find("MenuManager").SendMessage("checkGold");
		}
	}
	
	void buyCancel(){
		resultPanel.SetActive (true);
		resultTxt.text = "구매가 취소되었습니다..\n잠시 후 재시도 해 주세요.";
		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			resultTxt.text = "구매가 취소되었습니다..\n잠시 후 재시도 해 주세요.";
		} else {
			resultTxt.text = "Buy cancelled.\nTry again.";
		}
		buyIdx = 0;
		Vars.state = Vars.STATE.MENU_GOLD_RESULT;
		Invoke("resultHide", 1.5f);
	}
	
	void buyFailed(){
		resultPanel.SetActive (true);
		resultTxt.text = "구매를 실패하였습니다.\n확인 후 재시도 해주세요.";
		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			resultTxt.text = "구매를 실패하였습니다.\n확인 후 재시도 해주세요.";
		} else {
			resultTxt.text = "Buy faied!\nTry again.";
		}
		buyIdx = 0;
		Vars.state = Vars.STATE.MENU_GOLD_RESULT;
		Invoke("resultHide", 1.5f);
	}
	
	void resultHide(){
		Vars.state = Vars.STATE.MENU_GOLD;
		resultPanel.SetActive (false);
	}

}
