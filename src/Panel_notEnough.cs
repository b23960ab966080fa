/*
 * Prompt shown when gold or hearts run short; buyIdx records which shortage opened it and decides
 * where the buy button and closing lead. In the game scene both actions are handed to GameManager.
 * In the menu, the panel switches between the gold and heart shops itself and keeps Vars.state in
 * step.
 */
using UnityEngine;
using SA.Common.Pattern;

public class Panel_notEnough : MonoBehaviour
{
	public UILabel scriptTxt;
	public UILabel buyTxt;
	public UISprite img;
	
	public GameObject frame;
	Vector3 hidePos = new Vector3(4000, 0, 0);
	
	/// <summary>
	/// 2 means gold ran short in the heart shop, 3 means hearts ran short, and 4 means gold ran
	/// short for an item.
	/// </summary>
	int buyIdx = 0;
	
	
	void Start () {
		hide();
	}
	
	void hideClick(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		Invoke("hide", 0.2f);
	}
	public void hide(){
		transform.localPosition = hidePos;
		if(GameObject.Find("GameManager")){
			GameObject.Find("GameManager").GetComponent<GameManager>().notEnoughGoldclose ();
			return;
		}
		// A value of 2 reopens the heart shop the prompt came from and a value of 1 the gold shop;
		// the index is cleared afterwards.
		if (buyIdx != 0) {
			if (buyIdx == 1) {
				Vars.state = Vars.STATE.MENU_GOLD;
				GameObject.Find ("Panel_goldShop").SendMessage ("show");
			}
			else if (buyIdx == 2) {
				Vars.state = Vars.STATE.MENU_HEART;
				GameObject.Find ("Panel_heartShop").SendMessage ("show");
			}

		}
		buyIdx = 0;
	}
	
	public void goldShowFromHeartPanel(){
		buyIdx =2;
		transform.localPosition = Vector3.zero;
		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			scriptTxt.text = "골드가 부족합니다.\n구매하시겠습니까?";
			buyTxt.text = "골드 구매";
		} else {
			scriptTxt.text = "You need more golds!\nBuy?";
			buyTxt.text = "Buy gold";
		}
		img.spriteName = "gold_big";
		img.MakePixelPerfect(); 
		frame.animation.Play("Panel_In");
	}
	public void goldShow(){
		buyIdx =4;
		
		transform.localPosition = Vector3.zero;
		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			scriptTxt.text = "골드가 부족합니다.\n구매하시겠습니까?";
			buyTxt.text = "골드 구매";
		} else {
			scriptTxt.text = "You need more golds!\nBuy?";
			buyTxt.text = "Buy gold";
		}
		img.spriteName = "gold_big";
		img.MakePixelPerfect(); 
		frame.animation.Play("Panel_In");
	}
	
	public void heartShow(){
		buyIdx =3;
		transform.localPosition = Vector3.zero;

		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			scriptTxt.text = "하트가 부족합니다.\n충전하시겠습니까?";
			buyTxt.text = "하트 충전";
		} else {
			scriptTxt.text = "You need more heart.\nRefill?";
			buyTxt.text = "Fill heart";
		}
		img.spriteName = "heart_big";
		img.MakePixelPerfect(); 
		frame.animation.Play("Panel_In");
	}
	
	/// <summary>
	/// A shop's own hide sets state MENU, so each branch sets the new state after hiding the other
	/// shop.
	/// </summary>
	private void buyClick(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		if (GameObject.Find ("GameManager")) {
			GameObject.Find ("GameManager").SendMessage ("buyGoldFromNotEnough");
		} else {
			if (buyIdx == 1) {
				GameObject.Find ("Panel_heartShop").SendMessage ("hide");
				GameObject.Find ("Panel_goldShop").SendMessage ("show");
			} else if (buyIdx == 2 || buyIdx == 4) {
				GameObject.Find ("Panel_heartShop").SendMessage ("hide");
				Vars.state = Vars.STATE.MENU_GOLD;
				GameObject.Find ("Panel_goldShop").SendMessage ("show");
			} else if (buyIdx == 3) {
				GameObject.Find ("Panel_goldShop").SendMessage ("hide");
				Vars.state = Vars.STATE.MENU_HEART;
				GameObject.Find ("Panel_heartShop").SendMessage ("show");
			}
			// The panel moves off-screen without calling hide, so buyIdx is kept and hide's
			// shop-reopening step does not run.
			transform.localPosition = hidePos;
		}
	}
}
