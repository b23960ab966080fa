/*
 * Drives the in-game HUD: score, stage, gold, item counts, star gauge, a countdown and the
 * adventure-mode targets. The GameManager in `manager` calls init or nextStage, which run setUI to
 * reset the panel for a stage. It then calls setTimeMode or setTurnMode and gameStart to arm the
 * countdown. One counter, timeAttackTime, holds seconds in time mode and remaining moves in turn
 * mode. Update lowers it each frame while timecheck is set, and checkTurn lowers it once per call.
 * Results go back to the manager through timeOver, turnOver and gameWinCheck.
 */
using UnityEngine;

public class Panel_UI : MonoBehaviour {
	public GameManager manager;
	public GameObject adventureTargetObj;
	public GameObject pauseBtn;
	public GameObject clearEffect;
	public GameObject starObj;
	public GameObject goldObj;
	public GameObject scoreObj;
	public UISprite item_1;
	public UISprite item_2;
	public UISprite item_3;	
	public UISprite scoreGuage;	
	public UISprite timeBar;
	public UISprite limitImg;
	public UILabel goldCountTxt;
	public UILabel totalScoreTxt;
	public UILabel scoreTxt;
	public UILabel stageTxt;
	public UILabel timeCount;
	public UILabel targetTxt;	
	public UILabel scoreTotalTxt;
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;
	public UISprite starGuage;
	public UISprite timeAttackBar;
	public UISprite warning;
	public UISprite scoreClear;
	public UISprite adventureTarget_Score;
	public UISprite adventureTarget_1;
	public UISprite adventureTarget_2;
	public UISprite adventureTarget_3;
	public UISprite adventureTarget_4;	
	/// <summary>
	/// Starts at 1. init copies Vars.curStage in adventure mode, and nextStage adds one per stage.
	/// </summary>
	public int curStage = 1;
	int curScore = 0;	
	/// <summary>
	/// setUI sets this to 800 + 100 * curStage, so stage 3 gives 1100. Adventure mode replaces it
	/// with the stage's "score" entry, and timeAttack() sets it to 0.
	/// </summary>
	int targetScore = 900;
	/// <summary>
	/// Thresholds for the three stars, written by setStarScore and compared against curScore in
	/// checkStarScore.
	/// </summary>
	public int starScore_1 = 0;
	public int starScore_2 = 0;
	public int starScore_3 = 0;
	/// <summary>
	/// Full value the countdown is reset to. It is seconds after setTimeMode and a move count after
	/// setTurnMode.
	/// </summary>
	float timeAttackFullTime = Vars.timeAttackFullTime;
	/// <summary>
	/// Remaining seconds or moves, depending on isTurnMode. Every countdown method reads and writes
	/// this one field.
	/// </summary>
	float timeAttackTime = Vars.timeAttackFullTime;
	/// <summary>
	/// Width in pixels of the time-attack bar when full. checkTime scales it by the fraction of
	/// time left.
	/// </summary>
	float timeAttackBarWid = 700f;
	/// <summary>
	/// While true, Update calls checkTime every unpaused frame. Only time mode sets it; turn mode
	/// counts down through checkTurn instead.
	/// </summary>
	bool timecheck = false;
	/// <summary>
	/// Keeps hurryUp to one run per countdown. timeOver, turnOver, nextStage and the reset methods
	/// clear it again.
	/// </summary>
	bool hurry = false;
	public bool isTimeAttack = false;
	public bool isTurnMode = false;
	/// <summary>
	/// Kind of each adventure target, taken from the first digit of its target code; 9 marks a
	/// skull target.
	/// </summary>
	int a_target_num_1;
	int a_target_num_2;
	int a_target_num_3;
	int a_target_num_4;
	/// <summary>
	/// Amount each target needs, parsed from the digits after the first one.
	/// </summary>
	int a_target_count_1;
	int a_target_count_2;
	int a_target_count_3;
	int a_target_count_4;
	/// <summary>
	/// Skulls collected so far. It is shown against a skull target's count and reset by
	/// setTimeMode, setTurnMode and gameStart.
	/// </summary>
	int skullCnt = 0;
	/// <summary>
	/// The score flag and the four target flags must all be true for clearCheck to report the stage
	/// as won.
	/// </summary>
	bool a_scoreClear;
	bool a_targetClear_1;
	bool a_targetClear_2;
	bool a_targetClear_3;
	bool a_targetClear_4;
	public GameObject itemScriptObj;
	public UISprite itemScriptImg;
	public UILabel itemScriptTxt;
	
	// Use this for initialization
	void Start () {
		warning.enabled = false;
		scoreClear.enabled = false;
		// The pause button's x position scales with Vars.screenWid; its y position is fixed at
		// 596.
		pauseBtn.transform.localPosition = new Vector3( 352 * Vars.screenWid, 596, 0);
	}
	
	/// <summary>
	/// After a continue, the counter is refilled to 5 moves in turn mode or 10 seconds otherwise,
	/// and the label uses the matching format.
	/// </summary>
	public void continueGame(){
		warning.enabled = false;
		if(isTurnMode){
			timeAttackTime = 5;
		    timeCount.text = ((int)timeAttackTime).ToString();
		}else{
		    timeAttackTime = 10;
		    timeCount.text = Util.Convert_TimeText((int)timeAttackTime);
		}
	}
	
	/// <summary>
	/// Only time mode restarts the per-frame countdown here; turn mode resumes on the next
	/// checkTurn call.
	/// </summary>
	public void continueStart(){
		if(isTurnMode){
		}else{
			timecheck = true;
		}
	}
		
	public void init(){
		warning.enabled = false;
		curStage = 1;		
		// Adventure mode takes its stage number from Vars, and time attack hides the star display.
		if(Vars.mode == Vars.MODE.ADVENTURE){
			curStage = Vars.curStage;			
		}else if(Vars.mode == Vars.MODE.TIMEATTACK){
			starObj.SetActive(false);
		}
		
		setUI();		
	}
	
	/// <summary>
	/// Resets score, gauges and labels for a stage, then lays out the widgets for the current mode.
	/// init and nextStage both call it.
	/// </summary>
	public void setUI(){
		warning.enabled = false;
		goldCountTxt.text = Vars.gold.ToString();
		itemScriptObj.SetActive(false);
		
		timecheck = false;
		// Default target used outside adventure mode, for example 1000 at stage 2.
		targetScore = 800 + 100*curStage;
		curScore = 0;
		scoreGuage.fillAmount = 0f;
		stageTxt.text = "stage " + curStage;
		scoreClear.enabled = false;
		timeAttackBar.width = (int)timeAttackBarWid;
		
		if(Vars.mode == Vars.MODE.ADVENTURE){			
			// Adventure stages read their target from targetData, which may be 0 when the stage
			// has no score goal.
			targetScore = int.Parse(Vars.targetData["score"].ToString());			
			adventureTargetObj.SetActive(true);
			scoreTxt.text = curScore.ToString();		
			scoreTotalTxt.text = " / " + targetScore.ToString();
			timeAttackBar.enabled = false;
			timeAttackBar.alpha = 0;
			
			// A target of 0 hides the score box and moves the four target icons left to x = 40,
			// 150, 260 and 370 (110 apart). Otherwise they start at 310 to leave room for the
			// score.
			if(targetScore == 0){
				scoreObj.SetActive(false);
				adventureTarget_1.transform.localPosition = new Vector3(40f, 0f, 0f);
				adventureTarget_2.transform.localPosition = new Vector3(150f, 0f, 0f);
				adventureTarget_3.transform.localPosition = new Vector3(260f, 0f, 0f);
				adventureTarget_4.transform.localPosition = new Vector3(370f, 0f, 0f);
			}else{
				scoreObj.SetActive(true);
				adventureTarget_1.transform.localPosition = new Vector3(310f, 0f, 0f);
				adventureTarget_2.transform.localPosition = new Vector3(420, 0f, 0f);
				adventureTarget_3.transform.localPosition = new Vector3(530f, 0f, 0f);
				adventureTarget_4.transform.localPosition = new Vector3(640, 0f, 0f);
			}
			
		}
		// Time attack hides the target icons, gold and stage label, and shows the shrinking time
		// bar.
		if(Vars.mode == Vars.MODE.TIMEATTACK){
			adventureTarget_1.gameObject.SetActive(false);//미션오브젝트(벽돌) 숨기기
    		adventureTarget_2.gameObject.SetActive(false);
			adventureTarget_3.gameObject.SetActive(false);
			adventureTarget_4.gameObject.SetActive(false);
			adventureTarget_Score.gameObject.SetActive(false);
    		
			goldObj.SetActive(false);
			targetTxt.enabled = false;
			timeAttackBar.enabled = true;
			timeAttackBar.alpha = 1;
			stageTxt.text = "TIME ATTACK";
			stageTxt.enabled = false;
		}
		totalScoreTxt.text = curScore.ToString();
		setItemCount();
		
		// Stars are used only in adventure mode, so only it sets up thresholds.
		if(Vars.mode == Vars.MODE.ADVENTURE){
			setStarScore();
		}
	}
	
	/// <summary>
	/// Splits a clear score into three star thresholds. The value comes from limitData's
	/// "starScore" when that table has more than 3 entries, and is 5000 otherwise. 5000 gives 1250,
	/// 2500 and 5000. Integer division drops remainders, so 5003 also gives 1250 and 2501.
	/// </summary>
	void setStarScore(){
		int clearScore = 0;
		if(Vars.limitData.Count > 3){
			clearScore = int.Parse(Vars.limitData["starScore"].ToString());		
		}else{
			clearScore = 5000;
		}
		
		starScore_1 = clearScore/4;
		starScore_2 = clearScore/2;
		starScore_3 = clearScore;
		
		star1.spriteName = "star_empty";
		star2.spriteName = "star_empty";
		star3.spriteName = "star_empty";
		starGuage.fillAmount = 0f;
	}
	
	/// <summary>
	/// For each of the three slots, a count of 0 hides the number label and switches to the
	/// "item_count_zero" sprite. Any other count shows the number on the "item_count" sprite.
	/// </summary>
	public void setItemCount(){
		if(Vars.item_1 == 0){
			item_1.transform.FindChild("countTxt").GetComponent<UILabel>().enabled = false;
			item_1.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "item_count_zero";
		}else{
			item_1.transform.FindChild("countTxt").GetComponent<UILabel>().enabled = true;
			item_1.transform.FindChild("countTxt").GetComponent<UILabel>().text = Vars.item_1.ToString();
			item_1.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "item_count";
		}
		
		if(Vars.item_2 == 0){
			item_2.transform.FindChild("countTxt").GetComponent<UILabel>().enabled = false;
			item_2.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "item_count_zero";
		}else{
			item_2.transform.FindChild("countTxt").GetComponent<UILabel>().enabled = true;
		    item_2.transform.FindChild("countTxt").GetComponent<UILabel>().text = Vars.item_2.ToString();		
		    item_2.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "item_count";
		}
		
		
		if(Vars.item_3 == 0){
			item_3.transform.FindChild("countTxt").GetComponent<UILabel>().enabled = false;
			item_3.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "item_count_zero";
		}else{
			item_3.transform.FindChild("countTxt").GetComponent<UILabel>().enabled = true;
		    item_3.transform.FindChild("countTxt").GetComponent<UILabel>().text = Vars.item_3.ToString();
		    item_3.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "item_count";
		}
	}
	
	/// <summary>
	/// Switches the limit icon and the counter to seconds and fills the counter. gameStart copies
	/// the full value again before the countdown runs.
	/// </summary>
	public void setTimeMode(int time){
		limitImg.spriteName = "timeIcon";
		isTimeAttack = true;
		isTurnMode = false;
		timeAttackFullTime = time;
		timeAttackTime = timeAttackFullTime;
		timeCount.text = Util.Convert_TimeText((int)timeAttackTime);
		skullCnt = 0;
	}
	
	public void hideItem(){
		item_1.gameObject.SetActive(false);
		item_2.gameObject.SetActive(false);
		item_3.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same as setTimeMode, but the counter now holds moves and is shown as a plain number.
	/// </summary>
	public void setTurnMode(int turn){
		limitImg.spriteName = "moveIcon";
		isTurnMode = true;
		isTimeAttack = false;
		timeAttackFullTime = turn;
		timeAttackTime = timeAttackFullTime;
		timeCount.text = ((int)timeAttackTime).ToString();
		skullCnt = 0;
	}
	
	/// <summary>
	/// Turn mode returns the moves left. Time mode returns the seconds rounded up to whole tens.
	/// The cast happens before the division, so 25.7 s becomes 25, then 2, plus 1 for the remainder
	/// of 5, giving 3. 20.4 s gives exactly 2.
	/// </summary>
	public int getTimeCount(){
		if(isTurnMode){
			return (int)timeAttackTime;
		}else{
			int result = (int)timeAttackTime/10;
			
			if((int)timeAttackTime % 10 > 0){
				result++;
			}
			return result;
		}
	}
	
	/// <summary>
	/// The label is written before the decrement, so it shows the previous frame's value. After the
	/// counter drops below 0 the outer check fails, so timeOver fires only once. At 30 s of 60 the
	/// bar is 350 px wide.
	/// </summary>
	public void checkTime(){		
		timeCount.text = Util.Convert_TimeText((int)timeAttackTime);
		if(timeAttackTime >= 0){
			timeAttackTime -= Time.deltaTime;
			
			if(Vars.mode == Vars.MODE.TIMEATTACK){
				timeAttackBar.width = (int)((timeAttackTime/timeAttackFullTime)*timeAttackBarWid);
			}
			// The warning starts once when fewer than 7 seconds remain.
			if(timeAttackTime < 7 && !hurry){
				hurryUp();
			}
			
			if(timeAttackTime < 0){
				timeOver();
			}
		}		
	}
	
	/// <summary>
	/// Deducts a penalty from the countdown: 1 move in turn mode, or 10 seconds in time mode. Only
	/// the seconds branch clamps the result at 0.
	/// </summary>
	public void checkTurnEnd(){
		if(isTurnMode){
			timeAttackTime -= 1;
			timeCount.text = ((int)timeAttackTime).ToString();
			timeCount.animation.Play("AddScoreAnim");
		}else{
			timeAttackTime -= 10;
			if(timeAttackTime < 0)timeAttackTime=0;
			timeCount.text = Util.Convert_TimeText((int)timeAttackTime);
			timeCount.animation.Play("AddScoreAnim");
		}
	}
	
	/// <summary>
	/// Called once per move in turn mode. Reaching exactly 0 does not end the stage. The call after
	/// that takes the counter below 0, clamps it back to 0, and then either reports a win or calls
	/// turnOver. For example, with 1 move left, the first call shows 0 and the next call ends the
	/// stage.
	/// </summary>
	public void checkTurn(){
		timeAttackTime--;
		
		if(timeAttackTime < 0){
			timeAttackTime = 0;
			
			if(a_scoreClear && a_targetClear_1 && a_targetClear_2 && a_targetClear_3 && a_targetClear_4){
				manager.gameWinCheck();
			}else{
				turnOver();
			}
		}else if (timeAttackTime == 0){
			timeAttackTime = 0;
		}else if(timeAttackTime < 3 && !hurry){
			hurryUp();
		}
		
		timeCount.text = ((int)timeAttackTime).ToString();	
		timeCount.animation.Play("AddScoreAnim");
	}
		
	void Update(){
		// The gold label refreshes every frame, even while paused. Only the countdown stops on
		// pause.
		goldCountTxt.text = Vars.gold.ToString();

		if(Vars.pause){
			return;
		}
	
		if(timecheck){
			checkTime();
		}
	}
	
	/// <summary>
	/// Plays the warning animation and starts a sound that repeats every second after a 1-second
	/// delay. It keeps playing until a CancelInvoke in timeOver, turnOver, gameEnd, nextStage or a
	/// reset method.
	/// </summary>
	void hurryUp(){//워닝유아이 노출-> 경고!!! 타이머시간이 얼마남지 않았어요
		hurry = true;
		warning.enabled = true;
		warning.animation.Play("HurryAnim2");
		InvokeRepeating("hurrySnd",1f,1f);
	}
	
	void hurrySnd(){
		Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_magicIn"), 0.3f);
	}
	
	/// <summary>
	/// Arms the countdown for the mode chosen by setTimeMode or setTurnMode. In both modes the
	/// counter is refilled to its full value and the hurry state is cleared.
	/// </summary>
	public void gameStart(){
		
		if(Vars.mode == Vars.MODE.ADVENTURE){
			if(int.Parse(Vars.targetData["target_1"].ToString())>0){
				adventureTargetObj.SetActive(true);
			}
		}
		
		// Time mode lets Update tick the clock from now on.
		if(isTimeAttack){
			timeAttackReset();
			timecheck = true;
			timeAttackTime = timeAttackFullTime;
		}
		if(isTurnMode){
			turnModeReset();
			timecheck = false;//attackTime이나 timeAttack에서 true
			timeAttackTime = timeAttackFullTime;
		}
		skullCnt = 0;
	}
	
	/// <summary>
	/// Stops the warning loop and the clock before reporting to the manager. Only TIMEATTACK mode
	/// submits curScore, sending the mode as an int.
	/// </summary>
	void timeOver(){
		hurry = false;
		CancelInvoke();
		timecheck = false;
		if(Vars.mode == Vars.MODE.TIMEATTACK){
			Singleton<NativeManager>.Instance.submitScore((int)Vars.mode, curScore);
		}
		manager.timeOver();
	}
	
	void turnOver(){
		hurry = false;
		CancelInvoke();
		timecheck = false;
		manager.turnOver();
	}
	
	/// <summary>
	/// Stops the warning, the clock and every pending invoke on this component when the game
	/// finishes.
	/// </summary>
	public void gameEnd(){
		warning.enabled = false;
		warning.animation.Stop();
		timecheck = false;
		CancelInvoke();
	}
	
	void timeAttackReset(){
		hurry = false;
		CancelInvoke();
	}
	
	void turnModeReset(){
		hurry = false;
		CancelInvoke();
	}
	/// <summary>
	/// Reads the stage's maxColor from targetData into G.maxColor, then rebuilds the UI with the
	/// incremented stage.
	/// </summary>
	public void nextStage(){
		hurry = false;
		CancelInvoke();
		curStage++;
		scoreClear.enabled = false;
		if(Vars.mode == Vars.MODE.ADVENTURE){
			G.maxColor = int.Parse(Vars.targetData["maxColor"].ToString());
		}
		setUI();
	}
	
	/// <summary>
	/// Adds points and updates the score displays. Outside time attack, the label stops at the
	/// target and the gauge is clamped to 1. For example, 1200 of 1000 shows 1000 and a full gauge.
	/// With a target of 0, any positive score gives an infinite rate, which clamps to 1.
	/// </summary>
	public void addScore(int num){
		curScore += num;
		if(Vars.mode == Vars.MODE.TIMEATTACK){
			scoreTxt.text = curScore.ToString();
		}else{
			if(curScore > targetScore){
				scoreTxt.text = targetScore.ToString();
				scoreTotalTxt.text = " / " + targetScore;
			}else{
				scoreTxt.text = curScore.ToString();
				scoreTotalTxt.text = " / " + targetScore;
				scoreTxt.animation.Play("AddScoreAnim");
			}
			float rate = (float)curScore / targetScore;
			if(rate > 1){
				rate = 1;
			}
			scoreGuage.fillAmount = rate;
		}
		totalScoreTxt.text = curScore.ToString();
		totalScoreTxt.animation.Play("AddScoreAnim");
		// In adventure mode, the clear effect and sound play only the first time the target is
		// reached, and only for targets above 0. After that, every addition checks whether all
		// goals are met and asks the manager to confirm a win.
		if(Vars.mode == Vars.MODE.ADVENTURE){
			if(targetScore <= curScore){
				if(!a_scoreClear){
					if(targetScore >0){
						GameObject eff = NGUITools.AddChild(scoreClear.gameObject, clearEffect);	
						eff.transform.localPosition = new Vector3(0f,0f,0f);			
						Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
					}
				}
				if(!a_scoreClear){
					scoreClear.enabled = true;
					scoreClear.animation.Play("AddScoreAnim");
					a_scoreClear = true;
				}
				if(clearCheck()){
					manager.gameWinCheck();
				}	
			}
		}
		checkStarScore();
	}
	
	/// <summary>
	/// The star gauge fills as a fraction of the third threshold, capped at 1; for example, 1250 of
	/// 5000 gives 0.25. Stars are only ever filled here, and setStarScore empties them for the next
	/// stage.
	/// </summary>
	void checkStarScore(){
		starGuage.fillAmount = curScore/(float)starScore_3;
		if(starGuage.fillAmount > 1f){
			starGuage.fillAmount = 1f;
		}
		if(curScore >= starScore_1){
			star1.spriteName = "star_fill";
		}
		if(curScore >= starScore_2){
			star2.spriteName = "star_fill";
		}
		if(curScore >= starScore_3){
			star3.spriteName = "star_fill";
		}
	}
	
	public int getScore(){
		return curScore;
	}
	
	/// <summary>
	/// Returns true only for slots 1 to 3 that hold at least one item. Any other index returns
	/// false.
	/// </summary>
	public bool itemCountCheck(int itemIdx){
		if(itemIdx == 1){
    		if(Vars.item_1 >= 1){
    			return true;
    		}else{
    			return false;
    		}
    	}else if(itemIdx == 2){
    		if(Vars.item_2 >= 1){
    			return true;    			
    		}else{
    			return false;
    		}
    	}else if(itemIdx == 3){
    		if(Vars.item_3 >= 1){
    			return true;    			
    		}else{
    			return false;
    		}
    	}
    	return false;
	}
	
    /// <summary>
    /// Highlights the chosen slot's window; unselectItem puts back the plain window sprite.
    /// </summary>
    public void selectItem(int num){
    	if(num == 1){
    		item_1.GetComponent<UISprite>().spriteName = "item_window_enable";;
    	}
    	if(num == 2){
    		item_2.GetComponent<UISprite>().spriteName = "item_window_enable";
    	}
    	if(num == 3){
    		item_3.GetComponent<UISprite>().spriteName = "item_window_enable";
    	}
    }
	
    public void unselectItem(int num){
    	if(num == 1){
    		item_1.GetComponent<UISprite>().spriteName = "item_window";;
    	}
    	if(num == 2){
    		item_2.GetComponent<UISprite>().spriteName = "item_window";
    	}
    	if(num == 3){
    		item_3.GetComponent<UISprite>().spriteName = "item_window";
    	}
    }
    
    /// <summary>
    /// Outside the tutorial, takes one item from the slot and saves the new count under "item_1",
    /// "item_2" or "item_3". It then refreshes the counters and closes the item description.
    /// </summary>
    public void useItem(int idx){//사용 한 뒤 개수 감소
    	unselectItem(idx);
    	if(idx == 1 && !Vars.isTuto){
    		Vars.item_1--;
    		PlayerPrefs.SetInt("item_1", Vars.item_1);
    	}
    	if(idx == 2 && !Vars.isTuto){
    		Vars.item_2--;
    		PlayerPrefs.SetInt("item_2", Vars.item_2);
    	}
    	if(idx == 3 && !Vars.isTuto){
    		Vars.item_3--;
    		PlayerPrefs.SetInt("item_3", Vars.item_3);
    	}
    	setItemCount();
    	
    	hideItemScript();
    }
	
	/// <summary>
	/// A win here means only that the score has reached the target; adventure target flags are not
	/// checked.
	/// </summary>
	public bool isWin(){
		if(curScore >= targetScore){
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Moves the three item slots up 40 units, fills the score gauge and sets the target to 0.
	/// </summary>
	public void timeAttack(){//타임어택 모드 시
		item_1.transform.localPosition += new Vector3(0, 40);
		item_2.transform.localPosition += new Vector3(0, 40);
		item_3.transform.localPosition += new Vector3(0, 40);
		
		scoreGuage.fillAmount = 1;
		targetScore = 0;
	}
	
	
	/////////////////////어드벤쳐  관련
	public void resetAdventureVars(){
		// Clears the score flag and target kinds, then rebuilds all four slots from targetData's
		// "target_1" to "target_4" codes.
		a_scoreClear = false;		
		a_target_num_1 = a_target_num_2 = a_target_num_3 = a_target_num_4 = 0;
		if(int.Parse(Vars.targetData["target_1"].ToString())>0){
		}
		setAdventureTarget(1, adventureTarget_1, Vars.targetData["target_1"].ToString());
		setAdventureTarget(2, adventureTarget_2, Vars.targetData["target_2"].ToString());
		setAdventureTarget(3, adventureTarget_3, Vars.targetData["target_3"].ToString());
		setAdventureTarget(4, adventureTarget_4, Vars.targetData["target_4"].ToString());
	}
	
	/// <summary>
	/// A code of "0" hides the slot and marks it cleared, so an unused slot never blocks
	/// clearCheck. Otherwise the first digit is the kind and the rest is the count. "315" shows
	/// bricks_3 labelled "x15", coloured with Vars.color[2], and stores kind 3 and count 15. A code
	/// starting with 9 shows a skull with skullCnt over the count text; "905" shows "0/05" and
	/// stores count 5.
	/// </summary>
	void setAdventureTarget(int idx, UISprite img, string str){
		if(int.Parse(str) == 0){
			img.alpha = 0f;
			if(idx == 1){
				a_targetClear_1 = true;
			}
			if(idx == 2){
				a_targetClear_2 = true;
			}
			if(idx == 3){
				a_targetClear_3 = true;
			}
			if(idx == 4){
				a_targetClear_4 = true;
			}	
		}else{
			img.alpha = 1f;
			if(int.Parse(str.Substring(0,1)) == 9){
				img.spriteName = "skull";
				img.transform.FindChild("tagetCount_1").GetComponent<UILabel>().text = skullCnt + "/" + str.Substring(1, str.Length-1);
			}else{
                img.spriteName = "bricks_" + str.Substring(0,1);
                img.transform.FindChild("tagetCount_1").GetComponent<UILabel>().text = "x" + str.Substring(1, str.Length-1);
                img.transform.FindChild("tagetCount_1").GetComponent<UILabel>().color = Vars.color[int.Parse(str.Substring(0,1))-1];
                img.transform.FindChild("tagetCount_1").GetComponent<UILabel>().effectColor = new Color(0,0,0,1);
			}
			img.transform.FindChild("clear").GetComponent<UISprite>().enabled = false;
    		if(idx == 1){
				a_target_num_1 = int.Parse(str.Substring(0,1));
				a_target_count_1 = int.Parse(str.Substring(1, str.Length-1));
				a_targetClear_1 = false;
			}
			if(idx == 2){
				a_target_num_2 = int.Parse(str.Substring(0,1));
				a_target_count_2 = int.Parse(str.Substring(1, str.Length-1));
				a_targetClear_2 = false;
			}
			if(idx == 3){
				a_target_num_3 = int.Parse(str.Substring(0,1));
				a_target_count_3 = int.Parse(str.Substring(1, str.Length-1));
				a_targetClear_3 = false;
			}
			if(idx == 4){
				a_target_num_4 = int.Parse(str.Substring(0,1));
				a_target_count_4 = int.Parse(str.Substring(1, str.Length-1));
				a_targetClear_4 = false;
			}
		}
	}
	
	/// <summary>
	/// Counts one skull but updates only the first slot whose kind is 9. That slot clears when the
	/// count equals its target exactly, so the effect plays only once.
	/// </summary>
	public void addSkull(){
		skullCnt++;
		if(a_target_num_1 == 9){
			adventureTarget_1.transform.FindChild("tagetCount_1").GetComponent<UILabel>().text = skullCnt + "/" + a_target_count_1;
			if(skullCnt == a_target_count_1){
				a_targetClear_1 = true;
				adventureTarget_1.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
				adventureTarget_1.transform.FindChild("clear").animation.Play("AddScoreAnim");
				GameObject eff = NGUITools.AddChild(adventureTarget_1.gameObject, clearEffect);	
				eff.transform.localPosition = new Vector3(0f,0f,0f);
				Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			}
		}else if(a_target_num_2 == 9){
			adventureTarget_2.transform.FindChild("tagetCount_1").GetComponent<UILabel>().text = skullCnt + "/" + a_target_count_2;
			if(skullCnt == a_target_count_2){
				a_targetClear_2 = true;
				adventureTarget_2.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
				adventureTarget_2.transform.FindChild("clear").animation.Play("AddScoreAnim");
				GameObject eff = NGUITools.AddChild(adventureTarget_2.gameObject, clearEffect);	
				eff.transform.localPosition = new Vector3(0f,0f,0f);
				Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			}
		}else if(a_target_num_3 == 9){
			adventureTarget_3.transform.FindChild("tagetCount_1").GetComponent<UILabel>().text = skullCnt + "/" + a_target_count_3;
			if(skullCnt == a_target_count_3){
				a_targetClear_3 = true;
				adventureTarget_3.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
				adventureTarget_3.transform.FindChild("clear").animation.Play("AddScoreAnim");
				GameObject eff = NGUITools.AddChild(adventureTarget_3.gameObject, clearEffect);	
				eff.transform.localPosition = new Vector3(0f,0f,0f);
				Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			}
		}else if(a_target_num_4 == 9){
			adventureTarget_4.transform.FindChild("tagetCount_1").GetComponent<UILabel>().text = skullCnt + "/" + a_target_count_4;
			if(skullCnt == a_target_count_4){
				a_targetClear_4 = true;
				adventureTarget_4.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
				adventureTarget_4.transform.FindChild("clear").animation.Play("AddScoreAnim");
				GameObject eff = NGUITools.AddChild(adventureTarget_4.gameObject, clearEffect);	
				eff.transform.localPosition = new Vector3(0f,0f,0f);
				Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			}
		}
	}
	
	/// <summary>
	/// Clears at most one matching target per call, checked in slot order, because isClear blocks
	/// the later checks. A slot clears when the kind matches and the chain is at least its count;
	/// for example, "315" clears with a chain of 16 kind-3 blocks. The win itself is checked later,
	/// in addScore or checkTurn.
	/// </summary>
	public void checkAdventureClear(int cubeNum, int chainCount){
		bool isClear = false;
		if(!a_targetClear_1 && !isClear && cubeNum == a_target_num_1 && chainCount >= a_target_count_1){
			isClear = true;
			a_targetClear_1 = true;
			adventureTarget_1.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
			adventureTarget_1.transform.FindChild("clear").animation.Play("AddScoreAnim");
			GameObject eff = NGUITools.AddChild(adventureTarget_1.gameObject, clearEffect);	
			eff.transform.localPosition = new Vector3(0f,0f,0f);
			Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			adventureTarget_1.transform.FindChild("tagetCount_1").GetComponent<UILabel>().effectColor = new Color(0.7f, 0.7f, 0.7f, 1f);
		}
		if(!a_targetClear_2 && !isClear && cubeNum == a_target_num_2 && chainCount >= a_target_count_2){
			isClear = true;
			a_targetClear_2 = true;
		    adventureTarget_2.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
			adventureTarget_2.transform.FindChild("clear").animation.Play("AddScoreAnim");
			GameObject eff = NGUITools.AddChild(adventureTarget_2.gameObject, clearEffect);	
			eff.transform.localPosition = new Vector3(0f,0f,0f);
			Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			adventureTarget_2.transform.FindChild("tagetCount_1").GetComponent<UILabel>().effectColor = new Color(0.7f, 0.7f, 0.7f, 1f);
		}
		if(!a_targetClear_3 && !isClear && cubeNum == a_target_num_3 && chainCount >= a_target_count_3)
		{
			isClear = true;
			a_targetClear_3 = true;
		    adventureTarget_3.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
			adventureTarget_3.transform.FindChild("clear").animation.Play("AddScoreAnim");
			GameObject eff = NGUITools.AddChild(adventureTarget_3.gameObject, clearEffect);	
			eff.transform.localPosition = new Vector3(0f,0f,0f);
			Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			adventureTarget_3.transform.FindChild("tagetCount_1").GetComponent<UILabel>().effectColor = new Color(0.7f, 0.7f, 0.7f, 1f);
		}
		if(!a_targetClear_4 && !isClear && cubeNum == a_target_num_4 && chainCount >= a_target_count_4){
			isClear = true;
			a_targetClear_4 = true;
		    adventureTarget_4.transform.FindChild("clear").GetComponent<UISprite>().enabled = true;
			adventureTarget_4.transform.FindChild("clear").animation.Play("AddScoreAnim");
			GameObject eff = NGUITools.AddChild(adventureTarget_4.gameObject, clearEffect);	
			eff.transform.localPosition = new Vector3(0f,0f,0f);
			Singleton<AudioManager>.Instance.Play( Vars.soundSource.getSnd("snd_targetClear"), 0.9f);
			adventureTarget_4.transform.FindChild("tagetCount_1").GetComponent<UILabel>().effectColor = new Color(0.7f, 0.7f, 0.7f, 1f);
		}
	}
	
	/// <summary>
	/// True only when the score goal and all four targets are met; slots with code 0 count as met.
	/// </summary>
	public bool clearCheck(){
		if(a_scoreClear && a_targetClear_1 && a_targetClear_2 && a_targetClear_3 && a_targetClear_4){
			return true;
		}
		return false;
	}
	///////////////////////// 아이템 설명
	public void showItemScript(int num){
		// Shows the description panel with the tutorial image for the item.
		itemScriptObj.SetActive(true);
		itemScriptObj.animation.Play("ItemScriptAnim");
		itemScriptImg.spriteName = "itemTuto_" + num;
		if(num == 1){
			itemScriptTxt.text = "선택한 버블을 제거합니다.";
		}
		if(num == 3){
			itemScriptTxt.text = "선택한 버블을 다른 블럭으로 변경합니다.";
		}
		if(num == 2){
			itemScriptTxt.text = "주위의 버블을 선택한 블럭으로 변경합니다.";
		}
		
		// The country check runs after the first three texts and replaces them for items 1 to 3.
		// KR gets the block wording, and every other country gets English.
		if(Singleton<NativeManager>.Instance.country.Contains("KR")){
			if(num == 1){
				itemScriptTxt.text = "선택한 블럭을 제거합니다.";
			}
			if(num == 3){
				itemScriptTxt.text = "선택한 블럭을 다른 블럭으로 변경합니다.";
			}
			if(num == 2){
				itemScriptTxt.text = "주위의 블럭을 선택한 블럭으로 변경합니다.";
			}
		}else{
			if(num == 1){
				itemScriptTxt.text = "Remove selected block";
			}
			if(num == 3){
				itemScriptTxt.text = "Change selected block";
			}
			if(num == 2){
				itemScriptTxt.text = "Change the block around the selected block";
			}
		}
	}
	
	public void hideItemScript(){
		itemScriptObj.SetActive(false);
	}
	
	/// <summary>
	/// Plays the button sound, then cancels 0.2 s later.
	/// </summary>
	void itemUseCancelClick(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		Invoke("itemUseCancel", 0.2f);
	}
	
	/// <summary>
	/// Does nothing during the tutorial. Otherwise it resets all three item windows, tells the
	/// manager the item use was cancelled, and closes the description.
	/// </summary>
	public void itemUseCancel(){
		if(Vars.isTuto){
			return;
		}
		item_1.GetComponent<UISprite>().spriteName = "item_window";
    	item_2.GetComponent<UISprite>().spriteName = "item_window";
    	item_3.GetComponent<UISprite>().spriteName = "item_window";
		manager.itemUseCancel();
    	hideScript();
	}
	
	void hideScript(){
		hideItemScript();
	}
}
