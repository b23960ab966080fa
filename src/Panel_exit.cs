/*
 * Confirmation prompt used in both the menu and the game. It shows the ad banner while open, and
 * its title and button text depend on whether a GameManager exists and on a Korean country code.
 */
using UnityEngine;

public class Panel_exit : MonoBehaviour
{
	public GameObject Img;
	public UILabel yesTxt;
	public UILabel noTxt;
	public UILabel titleTxt;
	
	/// <summary>
	/// The panel is hidden by moving it far off-screen instead of deactivating it, so it still
	/// receives messages.
	/// </summary>
	Vector3 hidePos = new Vector3(5000, 0, 0);
	
	void Start ()
	{
		hide ();
		Img.transform.localPosition = new Vector3(-257* Vars.screenWid, 0, 0);

		if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
			yesTxt.text = "예";
			noTxt.text = "아니오";
		} else {
			yesTxt.text = "Yes";
			noTxt.text = "No";
		}
		if(GameObject.Find ("GameManager")){
			if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
				titleTxt.text = "메인으로 돌아가시겠습니까?";
			} else {
				titleTxt.text = "Main?";
			}
		}
		else{
			if (Singleton<NativeManager>.Instance.country.Contains("KR")) {
				titleTxt.text = "게임을 종료하시겠습니까?";
			} else {
				titleTxt.text = "Exit the game?";
			}
		}
	}
	void show(){
		transform.localPosition = Vector3.zero;
		Singleton<AdMobManager>.Instance.bannerShow ();
	}

	void hideClick(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		Invoke("hide", 0.2f);
	}
	/// <summary>
	/// Inside the game, closing also tells GameManager to end the pause.
	/// </summary>
	public void hide(){
		Vars.state = Vars.STATE.MENU;
		transform.localPosition = hidePos;
		if(GameObject.Find("GameManager")){
			GameObject.Find("GameManager").SendMessage ("closePause");
		}

		Singleton<AdMobManager>.Instance.bannerHide ();//광고 배너 숨기기
		
	}
	
	
	private void yesClick(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		Invoke("exit", 0.2f);
	}
	
	/// <summary>
	/// Inside the game, yes returns through GameManager instead of quitting the application.
	/// </summary>
	void exit(){
		if(GameObject.Find("GameManager")){
			GameObject.Find("GameManager").SendMessage ("exitGame");
			return;
		}
		Application.Quit();
	}
}
