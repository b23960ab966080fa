/*
 * Drives the main menu: it lays out the stage map and HUD for the current screen width, builds one
 * button per reachable stage, and turns taps on the scrolling map into stage selection. Shops,
 * roulette, rank board, the not-enough prompt and the exit prompt are separate panel objects that
 * it opens and closes with SendMessage("show") and SendMessage("hide"). Vars.state records which
 * panel is up so that Escape can close it. Heart and gold labels are filled from Vars, and hearts
 * are re-read every second. Sound and music toggles are saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.Common.Pattern;

public class MenuManager : MonoBehaviour
{
	public GameObject map;
	public GameObject mapBtns;
	public GameObject btnPrefab;
	public GameObject shopBtn;
	public GameObject timeBtn;
	public GameObject dailyBtn;
	
	public UILabel heartTxt;
	public UILabel heartTimeTxt;
	public UILabel goldTxt;

	public GameObject goldShopPanel;
	public GameObject itemShopPanel;
	public GameObject heartShopPanel;
	public GameObject notEnoughPanel;
	public GameObject exitPanel;
	public GameObject stageSelectPanel;
	public GameObject timeRankPanel;
	public GameObject roullectPanel;
	
	/// <summary>
	/// Makes the daily-reward button appear only once per run after Vars.newLogin turns true,
	/// although Update checks the flag every frame.
	/// </summary>
	bool isLoginReward = false;
	public SpringPanel spring;
	
	/// <summary>
	/// Holds the stage buttons made by makeBtns, in stage order; getBtn hit-tests only these, so
	/// the locked button added after the loop can never be tapped.
	/// </summary>
	List<GameObject>btns = new List<GameObject>() ;
	public GameObject currentPoint;
	public GameObject currentPointEffect;
	
	public GameObject friendPrefab;

	public GameObject scroll;
	
	/// <summary>
	/// Per-stage flag that makeFriend uses to place at most one friend marker on each stage;
	/// makeFriend resizes it to maxStage + 1 so stage numbers index it directly.
	/// </summary>
	private int[] arrCheck = new int[1];

	public UISprite soundBtn;
	public UISprite bgmBtn;
	public UISprite reviewBtn;
	public UISprite testBtn;

	/// <summary>
	/// Touch start and end points, already converted to UI units by startDrag and stopDrag.
	/// </summary>
	Vector2 p1 = new Vector2(0, 0);
	Vector2 p2 = new Vector2(0, 0);
	
	void Awake(){
		// A zero screen width means the shared Vars are not loaded yet; Start uses screenWid for
		// every position, so loading has to happen here first.
		if(Vars.screenWid == 0){
			LoadVars.Instance.Init();//불러오기 방식으로
		}
	}
	void Start ()
	{
		Vars.state = Vars.STATE.MENU;
		dailyBtn.SetActive(false);
		
		setUI();
		soundCheck();
		makeBtns();
		
		AudioManager.Instance.PlayMusic(Vars.soundSource.getSnd("bgm_main"), 0.9f);
		
		map.transform.localScale = new Vector3 (1.2f * Vars.screenWid, 1.2f,1);
		shopBtn.transform.localPosition = new Vector3(-320f* Vars.screenWid, 475,0);
		timeBtn.SetActive(false);
		dailyBtn.transform.localPosition = new Vector3(-320f* Vars.screenWid, 360,0);
		
		// Half of the 768-unit design width, scaled by screenWid, gives the left edge; icons start
		// 60 units in and sit 112 apart, so screenWid 1 puts them at x -324, -212 and -100.
		float tmp = 384 * Vars.screenWid;
		soundBtn.transform.localPosition = new Vector3(- tmp + 60, -594, 0);
		bgmBtn.transform.localPosition = new Vector3(- tmp + 60 + 112, -594, 0);
		reviewBtn.transform.localPosition = new Vector3(- tmp + 60 + 112 + 112, -594, 0);
		reviewBtn.gameObject.SetActive(false);
		
		// Button alpha shows the test flag, full when on and half when off; test() toggles the
		// same pair of values.
		if (Vars.test) {
			testBtn.alpha = 1;
		}
		else
		{
			testBtn.alpha = 0.5f;
		}
	}
	void Update ()
	{
		// The reward button is shown once while a new login is pending and hidden again once the
		// flag clears.
		if(Vars.newLogin)	{
			if (!isLoginReward){
				isLoginReward = true;
				loginReward();
			}
		}
		
		else{
			dailyBtn.SetActive(false);
		}
		
		// Number keys 1 to 3 spend a heart, add a heart and open the roulette directly.
		if (Input.GetKeyDown(KeyCode.Alpha1)){
			LoadVars.Instance.useHeart();
		}
		if (Input.GetKeyDown(KeyCode.Alpha2)){
			LoadVars.Instance.addHeart();
		}
		if (Input.GetKeyDown(KeyCode.Alpha3)){
			roulletShow();
		}

		// Escape closes the panel named by Vars.state and returns to MENU; from MENU it opens the
		// exit prompt instead. States with no branch here, such as MENU_GOLD_RESULT or
		// MENU_ROULLET_START, make Escape do nothing.
		if (Input.GetKeyDown(KeyCode.Escape)){
			Debug.Log(Vars.state.ToString ());
			// State is left alone here because the not-enough panel's own hide decides it and may
			// reopen the shop it came from.
			if (Vars.state == Vars.STATE.MENU_NOT){
				notEnoughPanel.SendMessage ("hide");//MenuManager에 있음.
			}
			else if (Vars.state == Vars.STATE.MENU_GOLD){
				goldShopPanel.SendMessage ("hide");//MenuManager에 있음.
				Vars.state = Vars.STATE.MENU;
			}
			else if (Vars.state == Vars.STATE.MENU_HEART){
				heartShopPanel.SendMessage ("hide");//MenuManager에 있음.
				Vars.state = Vars.STATE.MENU;
			}
			else if (Vars.state == Vars.STATE.MENU_ITEM){
				itemShopPanel.SendMessage ("hide");//MenuManager에 있음.
				Vars.state = Vars.STATE.MENU;
			}
			else if (Vars.state == Vars.STATE.MENU_STAGE){
				stageSelectPanel.SendMessage ("hide");//MenuManager에 있음.
				Vars.state = Vars.STATE.MENU;
			}
			else if (Vars.state == Vars.STATE.MENU_ROULLET){
				roullectPanel.SendMessage ("hide");//MenuManager에 있음.
				Vars.state = Vars.STATE.MENU;
			}
			else if (Vars.state == Vars.STATE.MENU_TIMEMODERANK){
				timeRankPanel.SendMessage ("hide");//MenuManager에 있음.
				Vars.state = Vars.STATE.MENU;
			}
			else if (Vars.state == Vars.STATE.MENU_EXIT){
				exitPanel.SendMessage("hide");
				Vars.state = Vars.STATE.MENU;
			}

			else if (Vars.state == Vars.STATE.MENU){
				exitPanel.SendMessage ("show");
				Vars.state = Vars.STATE.MENU_EXIT;
			}
		}
	}
	void setUI(){
		checkGold();
		checkHeart();
		
		// Re-reads hearts every second so the refill countdown and the heart shop gauge keep
		// moving.
		InvokeRepeating ("checkHeart", 1, 1);
	}
	
	public void checkGold(){
		goldTxt.text = Vars.gold.ToString();
	}
	
	public void checkHeart(){
		heartTxt.text = Vars.heart.ToString();
		heartTimeTxt.text = LoadVars.Instance.getFillTime();
		heartShopPanel.SendMessage("setHeart");
	}

	/// <summary>
	/// Opening is refused while the roulette spins. Any stage, roulette or rank panel that is up is
	/// closed first, then both other shops, so only the heart shop remains.
	/// </summary>
	void buyHeart(){
		if(Vars.state == Vars.STATE.MENU_ROULLET_START)
			return;
		if (Vars.state == Vars.STATE.MENU_ROULLET){
			roullectPanel.SendMessage ("hide");//MenuManager에 있음.
		}
		if (Vars.state == Vars.STATE.MENU_STAGE){
			stageSelectPanel.SendMessage ("hide");//MenuManager에 있음.
		}
		if (Vars.state == Vars.STATE.MENU_TIMEMODERANK){
			timeRankPanel.SendMessage ("hide");//MenuManager에 있음.
		}
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		goldShopPanel.SendMessage ("hide");//MenuManager에 있음.
		itemShopPanel.SendMessage ("hide");//MenuManager에 있음.
		heartShopPanel.SendMessage ("show");//MenuManager에 있음.
		Vars.state = Vars.STATE.MENU_HEART;
	}
	/// <summary>
	/// Same sequence as buyHeart, ending on the gold shop.
	/// </summary>
	void buyGold(){
		if(Vars.state == Vars.STATE.MENU_ROULLET_START)
			return;
		if (Vars.state == Vars.STATE.MENU_ROULLET){
			roullectPanel.SendMessage ("hide");//MenuManager에 있음.
		}
		if (Vars.state == Vars.STATE.MENU_STAGE){
			stageSelectPanel.SendMessage ("hide");//MenuManager에 있음.
		}
		if (Vars.state == Vars.STATE.MENU_TIMEMODERANK){
			timeRankPanel.SendMessage ("hide");//MenuManager에 있음.
		}
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		heartShopPanel.SendMessage ("hide");//MenuManager에 있음.
		itemShopPanel.SendMessage ("hide");//MenuManager에 있음.
		goldShopPanel.SendMessage ("show");//MenuManager에 있음.
		Vars.state = Vars.STATE.MENU_GOLD;
	}
	void buyItem(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		itemShopPanel.SendMessage ("show");//MenuManager에 있음.
		Vars.state = Vars.STATE.MENU_ITEM;
	}
	
	
	//하트충전.
	public void fillHeart(int cnt){
		LoadVars.Instance.useGold(cnt);
		goldTxt.text = Vars.gold.ToString ();
	}
	
	//골드가 부족할때
	public void notEoughGold(){
		// MENU_NOT routes Escape to the not-enough panel; this variant marks the prompt as coming
		// from the heart shop, so closing it reopens that shop.
		Vars.state = Vars.STATE.MENU_NOT;
		notEnoughPanel.SendMessage ("goldShowFromHeartPanel");
	}
	//하트가 부족할때
	public void notEoughHeart(){
		Vars.state = Vars.STATE.MENU_NOT;
		notEnoughPanel.SendMessage ("heartShow");
	}
	//아이템 구매하려는데 골드가 부족할때
	public void notEoughGoldItem(){
		Vars.state = Vars.STATE.MENU_NOT;
		notEnoughPanel.SendMessage ("goldShow");
	}
	
	
	void loginReward(){
		Debug.Log("new day!!");
		dailyBtn.SetActive(true);
	}
	
	void roulletShow(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		Vars.state = Vars.STATE.MENU_ROULLET;
		roullectPanel.SendMessage ("show");//MenuManager에 있음.
	}
	
	void makeBtns(){
		foreach (Transform child in mapBtns.transform) {
			Destroy (child.gameObject);
		}
		
		// Only stages up to clearStage, counted from zero, get a button. With clearStage 3,
		// stage_1 to stage_4 are made, and stage_4, the next stage to play, becomes the current
		// one, with the marker 630 units below it and its effect 640 units below it.
		for (int i = 0; i < Vars.maxStage; i++){
			if (i > Vars.clearStage){
				continue;
			}
			GameObject stageBtn = NGUITools.AddChild (mapBtns, btnPrefab);
			// X from the shared position table is scaled to screen width; y is shifted up by 2100
			// into the map's space.
			stageBtn.transform.localPosition = new Vector3 (Singleton<LoadVars>.Instance.btnPosX[i] * Vars.screenWid, Singleton<LoadVars>.Instance.btnPosY[i]+2100, 0);
			// selectStage reads the number after the six-character "stage_" prefix, so this name
			// format must stay.
			stageBtn.name = "stage_" + (i + 1);
			stageBtn.SendMessage ("setStage", i + 1, SendMessageOptions.DontRequireReceiver);//마지막 판이 열렸으니, 스테이지가 열림
			if (i == Vars.clearStage){
				currentPoint.transform.localPosition = stageBtn.transform.localPosition + new Vector3(0,-630,0);
				currentPointEffect.transform.localPosition = stageBtn.transform.localPosition + new Vector3(0,-640,0);
				stageBtn.GetComponent<UISprite>().spriteName = "stage_current";
			}
			
			btns.Add (stageBtn);
		}
		
		// When every stage is cleared, the loop has made all of them and a locked button is added
		// at index maxStage, so the position tables need maxStage + 1 entries; the marker moves
		// onto it.
		if(Vars.clearStage == Vars.maxStage){//최대 판에서 클리어한 경우 다음 판이 잠겨있는 버튼
			GameObject stageBtn = NGUITools.AddChild (mapBtns, btnPrefab);
			stageBtn.transform.localPosition = new Vector3(Singleton<LoadVars>.Instance.btnPosX[Vars.maxStage]* Vars.screenWid, Singleton<LoadVars>.Instance.btnPosY[Vars.maxStage] + 2100, 0);
			stageBtn.name = "stage_LOCK";
			stageBtn.SendMessage ("locked");
			stageBtn.GetComponent<UISprite>().spriteName = "stage_lock";
			
			currentPoint.transform.localPosition = stageBtn.transform.localPosition + new Vector3(0,-630,0);
			currentPointEffect.transform.localPosition = stageBtn.transform.localPosition + new Vector3(0,-640,0);
		}
		
		// Past stage 14 the spring target comes from the gap between stage_1 and the last cleared
		// stage plus 500: stage_1 at y 2200 and the cleared stage at 3700 give -1000. Otherwise
		// the map returns to 0.
		if (Vars.clearStage > 14){//맵의 중간에 있다면 맵을 이동
			float gap = GameObject.Find("stage_1").transform.localPosition.y - GameObject.Find("stage_" + (Vars.clearStage)).transform.localPosition.y;
			gap += 500;
			spring.target.y =  gap;
			spring.enabled = true;			
		}
		else{//맨 아래에 있다면 스크롤을 0으로 이동
			spring.target.y = 0;
			spring.enabled = true;
		}
	}
	/// <summary>
	/// Parses a '|'-separated friend list in which each record is id,nick,stage and ids are
	/// compared by the part before '@'. The last split piece is skipped, as if each record ends
	/// with '|'. Your own record, stages outside 1..maxStage, the stage you play next and stages
	/// that already have a friend are skipped.
	/// </summary>
	void makeFriend(string str){
		arrCheck = new int[Vars.maxStage+1];
		for (int i=0; i<arrCheck.Length; i++)
		{
			arrCheck[i] = 0;
		}
		string [] splits = str.Split (new char[] {'|'});
		string myNum = Vars.id.Split ('@') [0];
		for (int i=0; i<splits.Length - 1; i++)
		{
			string [] splits2 =  splits[i].Split(',');
			string friendNum = splits2[0].Split ('@') [0];
			if (friendNum == myNum) {
				continue;
			}
			int stage = int.Parse(splits2[2]);
			if (stage > 0 && stage <= Vars.maxStage)
			{
				if (arrCheck[stage] == 0 && stage != Vars.clearStage + 1)
				{
					arrCheck[stage] = 1;
					// The friend id becomes a binary string, is read back as a base-2 number and
					// is reduced mod 23, giving an avatar index from 1 to 23 that is fixed for
					// each id.
					int rand = System.Convert.ToInt32(LoadVars.Instance.StringToBinary(friendNum),2)%23+1;
					
					GameObject frinedBtn= NGUITools.AddChild (mapBtns, friendPrefab);
					// Placed at the friend's stage button, 20 units higher than the button itself.
					frinedBtn.transform.localPosition = new Vector3 (LoadVars.Instance.btnPosX[stage-1] * Vars.screenWid, LoadVars.Instance.btnPosY[stage-1] + 2120, 0);
					frinedBtn.transform.FindChild("img").GetComponent<UISprite>().spriteName = "unknown_"+rand;
					frinedBtn.transform.FindChild("nick").GetComponent<UILabel>().text = splits2[1];	
				}
			}
		}
	}
	
	void timeModeRank(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		Vars.state = Vars.STATE.MENU_TIMEMODERANK;
		timeRankPanel.SendMessage ("show");
	}
	
	//스테이지 선택
	public void selectStage(GameObject stageBtn){
		// The number after "stage_" is the stage, so "stage_12" gives 12; anything past the next
		// unplayed stage is ignored.
		int stage = int.Parse(stageBtn.name.Substring(6, stageBtn.name.Length - 6));
		if (stage > Vars.clearStage + 1){
			return;
		}
		
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);//버튼 사운드
		stageBtn.animation.Play("BlingAnim");
		Vars.curStage = stage;
		Debug.Log ("selectStage : " + Vars.curStage);
		// In test mode the level loads immediately. Otherwise the level data is loaded and the
		// stage select panel is filled from it. The state ends as MENU_STAGE either way.
		if(Vars.test)
		{
			Levels.Instance.loadGame (Vars.curStage.ToString());
		}
		else{
			Levels.Instance.Load(Vars.curStage);	//메뉴의 정보에 저장
			Vars.state = Vars.STATE.MENU_STAGE;
			loadStage();
		}
		
		Vars.state = Vars.STATE.MENU_STAGE;
	}
	
	void loadStage(){
		stageSelectPanel.SendMessage ("setStage", Vars.curStage, SendMessageOptions.DontRequireReceiver);
	}
	
	void startDrag()
	{
		p1.x = Input.mousePosition.x;
		p1.y = Input.mousePosition.y;
		
		// Converts pixels to UI units on a 768 * screenWid by 1280 layout centred on the screen:
		// on a 1080 by 1920 screen with screenWid 1, pixel (1080, 1920) becomes (384, 640).
		p1.x = (p1.x - Screen.width / 2) * (Vars.screenWid * 768f / Screen.width);
		p1.y = (p1.y - Screen.height / 2) * (1280f / Screen.height);
	}
	
	void stopDrag()
	{
		p2.x = Input.mousePosition.x;
		p2.y = Input.mousePosition.y;
		
		p2.x = (p2.x - Screen.width / 2) * (Vars.screenWid * 768f / Screen.width);
		p2.y = (p2.y - Screen.height / 2) * (1280f / Screen.height);
		
		// A release within 25 units of the press counts as a tap and selects the button under it;
		// a larger move is treated as a scroll drag.
		if(checkMove() == false)
		{
			GameObject stageBtn = getBtn();
			if(stageBtn != null)
			{
				selectStage(stageBtn);
			}
		}
	}
	
	bool checkMove()
	{
		double a = Mathf.Sqrt((p1.x - p2.x) *(p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
		if(a > 25)
			return true;
		
		return false;
	}
	
	GameObject getBtn()
	{
		for(int i = 0; i < btns.Count; i ++)
		{
			// Button y is shifted by the scroll offset and by 640, half the 1280-unit height, to
			// match p2, while x gets no scroll offset. Each button counts as an 80 by 80 square,
			// and the first hit in list order wins.
			if(btns[i].transform.localPosition.y - 40 + scroll.transform.localPosition.y - 640 < p2.y)
			{
				if(btns[i].transform.localPosition.y + 40 + scroll.transform.localPosition.y - 640 > p2.y)
				{
					if(btns[i].transform.localPosition.x - 40 < p2.x)
					{
						if(btns[i].transform.localPosition.x + 40 > p2.x)
						{
							return btns[i];
						}
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// A value of 1 means on; these sprite pairs must match the ones used in setBgm and setSound.
	/// </summary>
	void soundCheck(){
		if(Vars.bgm == 1){
			bgmBtn.spriteName = "option_2";
		}
		else{
			bgmBtn.spriteName = "option_5";
		}
		
		if(Vars.snd == 1){
			soundBtn.spriteName = "option_1";
		}
		else{
			soundBtn.spriteName = "option_4";
		}
	}
	
	/// <summary>
	/// Flips the music flag, updates its icon and saves it under "bgm", so soundCheck shows it on
	/// the next start.
	/// </summary>
	void setBgm(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);
		if(Vars.bgm == 1){
			Vars.bgm = 0;
			bgmBtn.spriteName = "option_5";
		}
		else{
			Vars.bgm = 1;
			bgmBtn.spriteName = "option_2";
		}
		
		PlayerPrefs.SetInt("bgm", Vars.bgm);
	}
	
	void setSound(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);
		if(Vars.snd == 1){
			Vars.snd = 0;
			soundBtn.spriteName = "option_4";
		}
		else{
			Vars.snd = 1;
			soundBtn.spriteName = "option_1";
		}
		
		PlayerPrefs.SetInt("snd", Vars.snd);
	}
	
	void openReview(){
		AudioManager.Instance.Play (Vars.soundSource.getSnd("snd_btn"), 0.5f);
		Debug.Log ("openReview");
	}
	
	/// <summary>
	/// Test mode makes selectStage load levels directly and makes gold purchases complete without
	/// the store.
	/// </summary>
	void test(){
		if (Vars.test)
		{
			Vars.test = false;
			testBtn.alpha = 0.5f;
		}
		else{
			Vars.test = true;
			testBtn.alpha = 1;
		}
	}
}
