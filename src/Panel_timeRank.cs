/*
 * Shows a time-attack leaderboard panel and lets the player change their nickname on a rank
 * server. The panel is moved on and off screen by its position rather than being deactivated. show
 * starts a download whose reply makeList turns into rows, and then into the player's own rank
 * through makeMyRank. sendNick sends a nickname change. On a success reply it rewrites the stored
 * nick, the own-rank label and the matching list row remembered in matchMyRank.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using LitJson;
using System;

public class Panel_timeRank : MonoBehaviour {

	public GameObject frame, loadingObj,
	nickPanel,
	okBtn;

	public UILabel oldNick, newNick;
	public UIInput inputTxt;

	/// <summary>
	/// Set once the first rank reply arrives, so later show calls reuse the built list instead of
	/// downloading it again.
	/// </summary>
	bool isRankMake;
	public GameObject parent, listPrafab;
	WWW timeRankWWW;

	/// <summary>
	/// The list row whose id equals Vars.id, or null when the player is not in the downloaded list;
	/// makeMyRank and sendNick read it.
	/// </summary>
	GameObject matchMyRank;
	public GameObject myRankObj;

	Vector3 hidePos = new Vector3(-4000, 0, 0);

	string changeNickStr = string.Empty;

	string rankListData = string.Empty;


	void Start () {	
		hide();
	}
	
	void hideClick () {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		// The 0.2 second delay lets the button sound start before the panel moves away.
		Invoke("hide", 0.2f);
	}

	public void hide () {
		nickPanel.transform.localPosition = new Vector3(5000, 0, 0);
		Vars.state = Vars.STATE.MENU;
		transform.localPosition = hidePos;
	}	
	
	void show () {
		transform.localPosition = Vector3.zero;
		frame.animation.Play("Panel_In");
		// Drops a download still in flight from an earlier show; the field is set to null once a
		// load finishes.
		if (timeRankWWW != null)
			timeRankWWW.Dispose();

		if (!isRankMake)
			StartCoroutine(loadTimeRank());		
	}

	void changeNickClick () {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		Invoke("changeNick", 0.2f);
	}
	
	void changeNick () {
		oldNick.text = Vars.nick;	
		okBtn.SetActive(false);	
		newNick.text = string.Empty;
		nickPanel.transform.localPosition = new Vector3(0, 0, 0);
	}

	void selectEvent() {
		changeNick();
	}

	void deSelectEvent() {
		// OK is offered only for nicknames of two or more characters.
		if (newNick.text.Length > 1) {
			okBtn.SetActive(true);
		} else {
			okBtn.SetActive(false);
		}
	}

	void changeOk () {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		changeNickStr = newNick.text;
		okBtn.SetActive(false);
		StartCoroutine(sendNick());
	}

	IEnumerator sendNick () { // 닉네임 변경을 서버로 보냄.
		string changeNickUrl = "http://rankserver.example/PopBubble/save.php?state=change";
		string vars = string.Concat("&id=", Vars.id, "&nick=", WWW.EscapeURL(changeNickStr ?? string.Empty), "&stage=",Vars.clearStage,"&timeScore=",Vars.timeModeBestScore);
		changeNickUrl += vars;
		Debug.Log(changeNickUrl);
		WWW changeNickWWW = new WWW(changeNickUrl);		
	    yield return changeNickWWW;
		Debug.Log("------------------------------ ");
		Debug.Log("----------- " + changeNickWWW.text);
			
		// Any other reply leaves the nick panel open with OK hidden, since changeOk already hid
		// it.
		if (changeNickWWW.text.Contains("success")) {
			Debug.Log("changeNickStr : " + changeNickStr);
			Vars.nick = changeNickStr;
			PlayerPrefs.SetString("nick", changeNickStr);
			oldNick.text = Vars.nick;
			myRankObj.transform.FindChild("nickTxt").GetComponent<UILabel>().text = Vars.nick;
			if (matchMyRank != null) {
				matchMyRank.transform.FindChild("nickTxt").GetComponent<UILabel>().text = Vars.nick;
			}
			closeChange();	
		}
	}

	void closeChange () {
		nickPanel.transform.localPosition = new Vector3(5000, 0, 0);
	}

	IEnumerator loadTimeRank () { 
		string loadRankUrl = "http://rankserver.example/PopBubble/save.php?state=timeRank&timeScore=" + Vars.timeModeBestScore;
		timeRankWWW = new WWW(loadRankUrl);
		yield return timeRankWWW;
		isRankMake = true;
		// One-second pause before the loading indicator is removed.
		yield return new WaitForSeconds(1);
		loadingObj.SetActive(false);
		rankListData = timeRankWWW.text; // 리스트 등록
		makeList(rankListData);	// 만들어라!
		timeRankWWW = null;
	}

	void makeList (string list) { // 여기는 리스트 만들어 주는 곳
		// Reply format: entries "id,nick,score" separated by '|', with a final field used by
		// makeMyRank, e.g. "a@x,Ann,50|b@y,Bob,40|7" gives two rows.
		string[] listData = list.Split('|');
		for (int i=0;i < listData.Length - 1; i++) { // 리스트 갯수만큼 리스트 파트를 생성
			string[] data = listData[i].Split(',');
			string idStr = data[0].Split('@')[0];
			// Avatar index from the last four characters of the id part before '@', read as one
			// binary number; for "ab", 0110000101100010 is 24930, 24930 % 23 is 21, giving sprite
			// "unknown_22".
			int imgRandom = (Convert.ToInt32(StringToBinary(idStr.Substring(Math.Max(0, idStr.Length - 4))),2) % 23) + 1;
			
			GameObject list_part = NGUITools.AddChild(parent, listPrafab); // 리스트 복제
			list_part.name = "Rank_" + (i+1);
			// Rows stack downward 90 units apart in list order, and row i is labelled rank i+1.
			list_part.transform.localPosition = new Vector3(0, 0 - i * 90, 0);
			list_part.transform.FindChild("img").GetComponent<UISprite>().spriteName = "unknown_" + imgRandom;
			list_part.transform.FindChild("nickTxt").GetComponent<UILabel>().text = data[1];
			list_part.transform.FindChild("scoreTxt").GetComponent<UILabel>().text = data[2];
			list_part.transform.FindChild("rankTxt").GetComponent<UILabel>().text = (i+1).ToString();
			
			// The first three rows show a medal sprite in place of the rank number; other rows get
			// a grey tint and no medal.
			if (i == 0) {
				list_part.transform.FindChild("rankTopImg").GetComponent<UISprite>().spriteName = "ranking_text_1";	
				list_part.transform.FindChild("rankTxt").GetComponent<UILabel>().enabled = false;
			} else if (i == 1) {
				list_part.transform.FindChild("rankTopImg").GetComponent<UISprite>().spriteName = "ranking_text_2";	
				list_part.transform.FindChild("rankTxt").GetComponent<UILabel>().enabled = false;
			} else if (i == 2) {
				list_part.transform.FindChild("rankTopImg").GetComponent<UISprite>().spriteName = "ranking_text_3";
				list_part.transform.FindChild("rankTxt").GetComponent<UILabel>().enabled = false;
			} else { 
				list_part.GetComponent<UISprite>().color = new Color(0.8627451f, 0.8627451f, 0.8627451f);
				list_part.transform.FindChild("rankTopImg").GetComponent<UISprite>().enabled = false;
			}

			//본인아이디를 찾아라!!
			if (data[0] == Vars.id) {
				matchMyRank = list_part;
				list_part.GetComponent<UISprite>().color = new Color(1, 1, 0.5176471f);
			}
		}
		
		makeMyRank(listData[listData.Length - 1]);	
	}

	void makeMyRank (string rank) {
		int myRank = 0;
		if (matchMyRank != null) {
			myRank = int.Parse(matchMyRank.transform.FindChild("rankTxt").GetComponent<UILabel>().text);
		} else {
			// When the player is absent from the list, the rank is the reply's final field plus
			// one; with "…|7" the player is shown as rank 8.
			myRank = int.Parse(rank) + 1;
		}
		
		if (myRank == 1) {
			myRankObj.transform.FindChild("rankTopImg").GetComponent<UISprite>().spriteName = "ranking_text_1";	
			myRankObj.transform.FindChild("rankTxt").GetComponent<UILabel>().enabled = false;
		} else if (myRank == 2) {
			myRankObj.transform.FindChild("rankTopImg").GetComponent<UISprite>().spriteName = "ranking_text_2";	
			myRankObj.transform.FindChild("rankTxt").GetComponent<UILabel>().enabled = false;
		} else if (myRank == 3) {
			myRankObj.transform.FindChild("rankTopImg").GetComponent<UISprite>().spriteName = "ranking_text_3";	
			myRankObj.transform.FindChild("rankTxt").GetComponent<UILabel>().enabled = false;
		} else {
			myRankObj.transform.FindChild("rankTopImg").GetComponent<UISprite>().enabled = false;	
			myRankObj.transform.FindChild("rankTxt").GetComponent<UILabel>().text = myRank.ToString();
		}
	}

	public static string StringToBinary(string data)
	{
	    StringBuilder sb = new StringBuilder();

	    foreach (char c in data.ToCharArray())
	    {
	        // Each character becomes its code in binary, left padded to eight digits, e.g. 'a'
	        // (97) gives 01100001.
	        sb.Append(Convert.ToString(c, 2).PadLeft(8, '0'));
	    }
	    return sb.ToString();
	}

	void startGame () {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		// Sets the game mode before loading the "Game" scene, so that scene starts in time attack.
		Vars.mode = Vars.MODE.TIMEATTACK;
		Application.LoadLevel("Game");
	}
}
