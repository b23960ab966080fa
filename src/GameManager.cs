/*
 * Runs one round of a tap-to-pop color puzzle. A tap is mapped to board space, the tapped cube's
 * connected same-color group is flood-filled, and a group of at least G.minMatch is popped, scored
 * and refilled. After a pop, control passes through a coroutine chain: removeBlocks, then
 * fillBlock (gravity, refill from a pool of popped cubes, skull removal that can loop back to
 * removeBlocks), then sideFillBlock (closes empty columns, relabels groups, checks goals, turns
 * and time). Every step reads and rewrites the shared grid arrays nums, grid and locks. Setup runs
 * Awake, Start, GameInit, resetVars, createCube or resetCube, then readyGoAnim. Boosters, shops,
 * pause, continue and the win bonus are steered by flags such as isSelected, useItemNum and
 * gameEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SA.Common.Pattern;

using LitJson;


public class GameManager : MonoBehaviour {

	public Panel_UI panel_UI;
	/// <summary>
	/// While true, taps are ignored. It starts true, is set while a removal, booster or popup is in
	/// progress, and is cleared by readyGoAnim, tutoTouch, sideFillBlock, the booster handlers or
	/// continueReady.
	/// </summary>
	private bool isSelected = true;

	private Grid grid;
	public GameObject parent;
	public GameObject cubePrefab;
	public GameObject cubeLock;
	public GameObject cubeNull;
	public GameObject cubeEmpty;
	public GameObject comboEffectPrefab;
	private bool isStart = false;

	/// <summary>
	/// Cube under the latest tap. hammer and change act on this field after their delays, not on a
	/// value captured at tap time.
	/// </summary>
	private CubeScript selectCube;
	private Vector3 selectPos = new Vector3(0,0,0);
	/// <summary>
	/// Output of GetChain, filled by the recursive checkLink. Because it is a shared field, each
	/// new chain walk replaces the previous list object.
	/// </summary>
	private List<CubeScript> chainList;
	/// <summary>
	/// Height from which createCube and resetCube drop the row being placed. It is reset to 250 and
	/// raised by G.g per row.
	/// </summary>
	private float cubeStartPosY = 250;
	
	/// <summary>
	/// Pool of popped cube objects. removeBlocks and meteoBomb add to it, and moveFill_timeAttack
	/// takes one entry from the front for each empty cell it refills.
	/// </summary>
	private List<CubeScript> removedCubes;

	private bool gameEnd = false;
	public UITexture bg;
	public Texture[] bgs;

	public GameObject winPopEffect;
	
	public UILabel readyTxt;
	/// <summary>
	/// Color being matched by the current checkLink walk, set from the start cube's num in
	/// GetChain.
	/// </summary>
	private int Type;
	public GameObject effectPanel;
	public GameObject popPrefab_0;
	public GameObject popPrefab_1;
	public GameObject popPrefab_2;
	public GameObject popPrefab_3;
	public GameObject popPrefab_4;
	public GameObject addScorePrefab;
	public GameObject skullEffect;

	/// <summary>
	/// Number of score effects still expected from the last removal. removeBlocks sets it to the
	/// list size, and addScore zeroes it when the last effect reports. End-of-move checks wait for
	/// it to reach 0.
	/// </summary>
	public int effectCount = 0;


	/// <summary>
	/// When Vars.screenWid is 0, LoadVars.Init runs here and the tutorial progress and stage are
	/// set to fixed values. Otherwise they are kept as found. The Grid component on the same object
	/// is fetched in both cases.
	/// </summary>
	private void Awake(){

		if(Vars.screenWid == 0)
		{
			Singleton<LoadVars>.Instance.Init();
			Vars.tuto_time = 0;
			Vars.tuto_adv = 8;
			Vars.curStage = 81;
		}	

		grid = GetComponent<Grid>();
	}


	bool isMove = false;
	/// <summary>
	/// Cells cleared by the latest meteoBomb. It is rebuilt on each call and used to skip cells
	/// already listed.
	/// </summary>
	private List<CubeScript> lastChangeList = new List<CubeScript>();
	public GameObject gameOverPanel;


	/// <summary>
	/// Set when a bomb ends the round. continueCheck then skips the continue offer once and resets
	/// it.
	/// </summary>
	private bool isBoomEnd = false;
	/// <summary>
	/// Set by timeOver. sideFillBlock ends time-limited rounds on it once pending effects finish,
	/// and continueReady clears it.
	/// </summary>
	private bool isTimeOver = false;

	public GameObject boomEffect;
	public GameObject bombEffect;
	public GameObject hammerEffect;
	public GameObject boosterShopPanel;

	public GameObject magicSticEffect;

	public GameObject notEnoughPanel;

	private bool isBuyItem = false;
	private bool isNotGold = false;
	/// <summary>
	/// Selected booster: 0 means none, 1 hammer, 2 magic stick, 3 color changer. checkCube routes
	/// the next tap by this value, and sideFillBlock resets it to 0.
	/// </summary>
	private int useItemNum = 0;

	/// <summary>
	/// Set by hammer so the following sideFillBlock skips panel_UI.checkTurn, leaving the turn
	/// count unchanged. It is cleared right after.
	/// </summary>
	private bool isHammer = false;

	public GameObject colorChangerPanel;
	public GameObject colorChanger;
	public GameObject brick4;
	public GameObject brick5;
	public UISprite colorChangerPreview;

	public GameObject changeEffect;

	public GameObject goldShopPanel;
	private bool isBuyGold = false;
	
	public GameObject pausePanel;
	private bool isPause = false;

	public GameObject meteoEffect;

	public GameObject continuePanel;
	/// <summary>
	/// Set once the win bonus starts. From then on Escape is ignored.
	/// </summary>
	private bool gameEndNext = false;

	/// <summary>
	/// True while the continue panel is shown. Escape then declines the continue through
	/// continueNo.
	/// </summary>
	private bool isContinue = false;


	/// <summary>
	/// Each frame handles the debug key, then Escape, then left clicks. A click reaches the board
	/// only when the round has started, input is unlocked, and no pause, tutorial or end state
	/// holds.
	/// </summary>
	void Update(){

		// Pressing A logs grid.nums as one comma-separated line.
		if(Input.GetKeyDown(KeyCode.A))
		{
			string str = "";

			for(int y=0; y<G.cols; y++)
			{
				for(int x=0; x<G.rows; x++)
				{
					str += grid.nums[y,x]+",";
				}				
			}
			Debug.Log (str);
		}

		// Escape backs out of one state per press. After the round ends it only closes the
		// not-enough-gold, continue or gold shop popups, in that order of priority. During play it
		// cancels a selected booster first, then closes the gold shop, booster shop,
		// not-enough-gold or pause panel, and opens pause when nothing is open.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(Vars.isTuto) return;

			if(gameEnd)
			{
				if(gameEndNext) return;

				if(isNotGold)
				{
					notEnoughGoldclose();
				}
				else if(isContinue)
				{
					continueNo();
				}
				else if(isBuyGold)
				{
					goldShopPanel.SendMessage("hide");
				}
			}
			else if(useItemNum!=0)
			{
				panel_UI.itemUseCancel();
				useItemNum = 0;
			}
			else if(isBuyGold)
			{
				goldShopPanel.SendMessage("hide");
			}
			else if(isBuyItem)
			{
				boosterShopPanel.SendMessage("hide");
			}
			else if(isNotGold)
			{
				notEnoughPanel.SendMessage("hide");
			}
			else if(isPause)
			{
				pausePanel.SendMessage("hide");
			}
			else
			{
				pauseGame();
			}
		}

		// These guards keep taps off the board during the ready sequence, a running removal,
		// pauses, tutorials and after the round ends.
		if(!isStart) return;
		if(isSelected) return;
		if(Vars.pause) return;

		if(Vars.isTuto) return;

		if(gameEnd) return;

		if(Input.GetMouseButtonDown(0))
		{
			Vector2 screenPoint = new Vector2(0, 0);
			screenPoint.x = Input.mousePosition.x;
			screenPoint.y = Input.mousePosition.y;
			
			HandleTouchMoved(screenPoint);
		}
	}


	/// <summary>
	/// Maps a screen pixel to the board's UI space, whose origin is the screen center, then
	/// resolves the tap. The tutorial hand also enters here.
	/// </summary>
	public void HandleTouchMoved(Vector2 f)
	{
		float sx = ( f.x - Screen.width/2 ) * ( 768 * Vars.screenWid / Screen.width);
		// Height is scaled so that the screen spans 1280 units. For example, on a 1920-pixel-high
		// screen a tap at y 1920 gives (1920 - 960) * 1280 / 1920 = 640.
		float sy = ( f.y - Screen.height/2 ) * ( 1280 / ((float)Screen.height) );
		
		Vector2 p = new Vector2(sx, sy);
		checkCube(p);
	}

	/// <summary>
	/// Resolves a tap in this order: hidden cells are rejected, an active booster takes the cube,
	/// random, skull and lock-1 cubes refuse, and otherwise the color group is popped if it is big
	/// enough.
	/// </summary>
	void checkCube(Vector2 p)
	{
		selectCube = grid.checkCube(p);

		if(selectCube == null) return;
		// Lock values 2 and 3 mark cells whose cube is hidden (makeCube and fillBlock hide it), so
		// a tap there selects nothing.
		if(grid.locks[selectCube.x,selectCube.y] == 2  || grid.locks[selectCube.x,selectCube.y] == 3) 
		{
			selectCube = null;
			return;
		}
	
		if(selectCube != null)
		{
			// selectPos is kept for placing combo effects, which spawn after selectCube may
			// change.
			selectPos = selectCube.transform.localPosition;
		}


		// With a booster selected, the tap is consumed by it. This holds even when the cube is not
		// eligible and nothing happens.
		if(useItemNum == 1)
		{
			if(selectCube != null && !selectCube.isSkull) StartCoroutine(hammer(selectCube));
			return;
		}
		else if(useItemNum == 2)
		{
			if(selectCube != null && !selectCube.isRandom && !selectCube.isSkull) StartCoroutine(magicStick(selectCube));
			return;
		}
		else if(useItemNum == 3)
		{
			if(selectCube != null && !selectCube.isSkull) changeColor(selectCube);
			return;
		}


		//잠금블럭 하단 로직
		if( (selectCube != null && (selectCube.isRandom || selectCube.isSkull)) || grid.locks[selectCube.x,selectCube.y]==1)
		{
			selectCube.noMatch();
			return;
		}



		// Combo tiers by group size: above 25 gives 4, above 20 gives 3, above 14 gives 2, above 8
		// gives 1. For example, 12 cubes play combo(1), and 8 or fewer show no combo but still pop
		// when at least G.minMatch.
		List<CubeScript> cubes = GetChain(selectCube);
		if (cubes.Count >= G.minMatch)
		{
			if(cubes.Count > 25)
			{
				combo(4);
			}
			else if(cubes.Count > 20)
			{
				combo(3);
			}
			else if(cubes.Count > 14)
			{
				combo(2);
			}
			else if(cubes.Count > 8)
			{
				combo(1);
			}

			// Input stays locked until sideFillBlock finds a playable board again.
			isSelected = true;
			StartCoroutine(removeBlocks(cubes));
		}
		else
		{
			// A group below G.minMatch is not removed. Every member plays the no-match animation
			// instead, so the player sees which cubes were counted.
			for (int i = 0; i < cubes.Count; i++)
			{		
				cubes[i].noMatch();
			}
		}
	}



	/// <summary>
	/// Spawns the combo banner and a pop effect at the tapped cube's position and plays a sound by
	/// tier. Tiers 3 and 4 share the same sound.
	/// </summary>
	void combo(int num){
		
		GameObject obj = NGUITools.AddChild(effectPanel, comboEffectPrefab);
		obj.transform.localPosition = selectPos;
		obj.SendMessage("init", num, SendMessageOptions.DontRequireReceiver);
		
		GameObject obj2 = NGUITools.AddChild(effectPanel, winPopEffect);
		obj2.transform.localPosition = selectPos;
		
		if(num == 1)
		{
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_combo_1"), 0.5f);
		}
		else if(num == 2)
		{
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_combo_2"), 0.5f);
		}
		else if(num >= 3)
		{
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_combo_3"), 0.5f);
		}

	}


	/// <summary>
	/// Time attack fixes the palette at four colors before any level data is read.
	/// </summary>
	void Start(){

		if(Vars.mode == Vars.MODE.TIMEATTACK) 
		{
			panel_UI.timeAttack();
			G.maxColor = 4;
		}

		// Background by stage band: below 23 uses bgs[0], below 56 bgs[1], and so on. For example,
		// stage 60 uses bgs[2]. Stage 300 or above keeps the texture already set.
		if(Vars.curStage < 23) bg.mainTexture = bgs[0];
		else if(Vars.curStage < 56) bg.mainTexture = bgs[1];
		else if(Vars.curStage < 75) bg.mainTexture = bgs[2];
		else if(Vars.curStage < 94) bg.mainTexture = bgs[3];
		else if(Vars.curStage < 114) bg.mainTexture = bgs[4];
		else if(Vars.curStage < 170) bg.mainTexture = bgs[5];
		else if(Vars.curStage < 211) bg.mainTexture = bgs[6];
		else if(Vars.curStage < 300) bg.mainTexture = bgs[7];

		bg.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 0f);
		
		// In test mode the level is loaded by name only, and nextAdventure is not called from
		// here.
		if(Vars.test)
		{
			Singleton<Levels>.Instance.loadGame(Vars.curStage.ToString());
		}else{

			Singleton<Levels>.Instance.Load(Vars.curStage);
			nextAdventure();
		}
	}

	void nextAdventure(){
		// Adventure levels read their palette size from the target data. Time attack keeps the
		// value Start set.
		if(Vars.mode != Vars.MODE.TIMEATTACK) G.maxColor = int.Parse(Vars.targetData["maxColor"].ToString());
		
		GameInit();
	}
	
	/// <summary>
	/// Starts or restarts a round. It counts the play, renews the pool, and pauses play until
	/// readyGoAnim or a tutorial releases it. It then resets the UI and the board.
	/// </summary>
	void GameInit(){
		Vars.playTime++;
	
		removedCubes = new List<CubeScript>();
		
		Vars.pause = true;
		isStart = false;
		panel_UI.init();
		resetVars();	
		Singleton<AudioManager>.Instance.PlayMusic(Vars.soundSource.getSnd("bgm_game"), 0.2f);
	}
	
	/// <summary>
	/// Sets the round limit and rebuilds the board. In adventure mode a limit string containing
	/// TIME starts a countdown of limitCount, and one containing TURN gives a move budget of
	/// limitCount.
	/// </summary>
	void resetVars(){
		readyTxt.enabled = false;
		if(Vars.mode == Vars.MODE.TIMEATTACK) 
		{
			panel_UI.setTimeMode(Vars.timeAttackFullTime);
			panel_UI.hideItem();
		}
		else if(Vars.mode == Vars.MODE.ADVENTURE)
		{
			if(Vars.limitData["limit"].ToString().Contains("TIME"))
			{
				panel_UI.setTimeMode( int.Parse( Vars.limitData["limitCount"].ToString() ) );
			}
			else if(Vars.limitData["limit"].ToString().Contains("TURN"))
			{
				panel_UI.setTurnMode( int.Parse( Vars.limitData["limitCount"].ToString() ) );
			}
			panel_UI.resetAdventureVars();
		}
		isTimeOver = false;
		gameEnd = false;
		
		// With a board already built, locks are reset and the existing cube objects are reused
		// through resetCube. Otherwise every child of parent is destroyed, the pool cleared, and
		// createCube builds the board from new objects.
		if(grid.ready) grid.lockReset();
		grid.initLock();

		if(!grid.ready)
		{

			foreach(Transform t in parent.transform){
				Destroy(t.gameObject);
			}
			if(removedCubes!=null) removedCubes.Clear();

			grid.init();			
			StartCoroutine(createCube());
		}
		else
		{
			StartCoroutine(resetCube());

		}
		
	}
	
	
	/// <summary>
	/// Runs when a tutorial is dismissed. The first time-attack tutorial is recorded and followed
	/// by the ready sequence. Otherwise play is released and the lesson just shown is saved.
	/// tuto_adv then equals the value readyGoAnim pairs with the next lesson stage; for example,
	/// stage 3 stores 2, which readyGoAnim pairs with stage 4.
	/// </summary>
	public void tutoTouch(){
		if(Vars.mode == Vars.MODE.TIMEATTACK && Vars.tuto_time == 0)
		{
			Vars.tuto_time = 1;
			PlayerPrefs.SetInt("tuto_time", Vars.tuto_time);
			
			Vars.isTuto = false;
			StartCoroutine(readyGoAnim());
		}
		else
		{
			Vars.pause = false;
			isStart = true;
			isSelected = false;
			Vars.isTuto = false;			

			
			if(Vars.curStage == 1)
			{
				Vars.tuto_adv = 1;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 3)
			{
				Vars.tuto_adv = 2;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 4)
			{
				Vars.tuto_adv = 3;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 5)
			{
				Vars.tuto_adv = 4;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 12)
			{
				Vars.tuto_adv = 5;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 15)
			{
				Vars.tuto_adv = 6;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 18)
			{
				Vars.tuto_adv = 7;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
			}
			else if(Vars.curStage == 31)
			{
				Vars.tuto_adv = 8;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
				// For stages 31, 81 and 151 the UI is started here, because the tutorial branch of
				// readyGoAnim did not call panel_UI.gameStart.
				panel_UI.gameStart();
			}
			else if(Vars.curStage == 81)
			{
				Vars.tuto_adv = 9;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
				panel_UI.gameStart();
			}
			else if(Vars.curStage == 151)
			{
				Vars.tuto_adv = 10;
				PlayerPrefs.SetInt("tuto_adv", Vars.tuto_adv);
				panel_UI.gameStart();
			}
			

		}
	}
		
	/// <summary>
	/// Lets the tutorial's hand prompt tap the board at the current pointer position through the
	/// normal tap path.
	/// </summary>
	public void tutoHandClick(){
		Vector2 screenPoint = new Vector2(0, 0);
		screenPoint.x = Input.mousePosition.x;
		screenPoint.y = Input.mousePosition.y;
		
		HandleTouchMoved(screenPoint);
	}
	
	/// <summary>
	/// Selects booster num for a tutorial, without the stock check or shop fallback that useItem
	/// applies.
	/// </summary>
	public void tutoHandClickItem(int num){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item"), 0.5f);
		bg.alpha = 0.5f;
		useItemNum = num;
		panel_UI.selectItem(useItemNum);
		panel_UI.showItemScript(useItemNum);
	}
	
	/// <summary>
	/// Tutorial form of setChangeColor. It recolors to 1 and moves the picker away directly, since
	/// colorChangeClose returns early while a tutorial is active.
	/// </summary>
	public void tutoChangeColor(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item"), 0.5f);
		StartCoroutine(change(1));
		panel_UI.useItem(3);
		useItemNum = 0;
		bg.alpha = 1f;
		colorChangerPanel.transform.localPosition = new Vector3(2000, 0, 0);
	}
	
	/// <summary>
	/// Shows the stage number, or READY in time attack, for 1.5 s, then START for 1.5 s. If the
	/// saved tutorial step matches this stage, play stays paused and the tutorial panel is told
	/// which lesson to show; tutoTouch later releases it. Otherwise input, the round and the UI
	/// start.
	/// </summary>
	IEnumerator readyGoAnim(){
		readyTxt.enabled = true;
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_ready"), 0.5f);
		if(Vars.mode == Vars.MODE.ADVENTURE)
		{
			readyTxt.text = "stage " + Vars.curStage.ToString();
		}else if(Vars.mode == Vars.MODE.TIMEATTACK){			
			readyTxt.text = "READY";
		}
		readyTxt.animation.Play("Panel_In");
		yield return new WaitForSeconds(1.5f);
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_start"), 0.5f);
		readyTxt.text = "START !!";
		readyTxt.animation.Play("Panel_In");
		yield return new WaitForSeconds(1.5f);
		readyTxt.enabled = false;



		// Each branch pairs one tuto_adv value with one stage, so a lesson appears only after the
		// previous one was saved by tutoTouch.
		if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 0 && Vars.curStage == 1) //튜토리얼 조합
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_1");
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 1 && Vars.curStage == 3) //튜토리얼 2
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_2");
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 2 && Vars.curStage == 4) //튜토리얼 3
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_3");

		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 3 && Vars.curStage == 5) //튜토리얼 4
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_4");

		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 4 && Vars.curStage == 12) //튜토리얼 폭탄
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_boom");

		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 5 && Vars.curStage == 15) //튜토리얼 얼음
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_ice");

		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 6 && Vars.curStage == 18) //튜토리얼 별
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_random");

		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 7 && Vars.curStage == 31) //튜토리얼 타임아웃 리셋
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_time");
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 8 && Vars.curStage == 81) //튜토리얼 해골 초기화
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_skull");
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 9 && Vars.curStage == 151) //튜토리얼 체인
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_adv_chain");
		}
		else
		{	
			isSelected = false;
			isStart = true;
			Vars.pause = false;
			panel_UI.gameStart();
		}

		
	}
	
	
	/// <summary>
	/// Builds a new board in two phases. In adventure mode, overlay tiles come from the level
	/// layout first. Then cubes drop in row by row, 0.1 s apart. Level rows are read as G.cols-1-j,
	/// so the layout's first row ends up at the top of the board.
	/// </summary>
	IEnumerator createCube() {

		
		// Positions are centered on x and offset 160 down on y. For example, with G.rows and
		// G.cols 10 and G.g 70, startXp is 315, so x runs from -315 to 315. startYp is -475, so
		// row 9 sits at 155.
		float startXp = G.rows * G.g /2 - G.g/2;
		float startYp = -160  - G.cols * G.g /2 + G.g/2;
		
		bool isLocked = false;

		if(Vars.mode != Vars.MODE.TIMEATTACK)
		{
			for (int j = 0; j < G.cols; j++)
			{				
				for (int i = 0; i < G.rows; i++)
				{						
					// Level code -5 places a lock tile, -6 a null tile, and 9 an empty tile, each
					// registered with the grid at (i, j).
					if(Levels.cubes[G.cols-1-j,i] == -5)
					{
						isLocked = false;
						GameObject _lock = NGUITools.AddChild(parent, cubeLock);
						_lock.transform.localPosition = new Vector3(-startXp + i * G.g , startYp + j * G.g, 0);
						_lock.name = "cube_Lock";	
						grid.setLock(i, j, _lock);
					}
					if(Levels.cubes[G.cols-1-j,i] == -6)
					{
						isLocked = false;
						GameObject _lock = NGUITools.AddChild(parent, cubeNull);
						_lock.transform.localPosition = new Vector3(-startXp + i * G.g , startYp + j * G.g, 0);
						_lock.name = "cube_Null";	
						grid.setNull(i, j , _lock);
					}
					if(Levels.cubes[G.cols-1-j,i] == 9)
					{
						isLocked = false;
						GameObject _lock = NGUITools.AddChild(parent, cubeEmpty);
						_lock.transform.localPosition = new Vector3(-startXp + i * G.g , startYp + j * G.g, 0);
						_lock.name = "cube_Empty";	
						grid.setEmpty(i, j , _lock);
					}
				}			
			}

			if(isLocked)
				yield return new WaitForSeconds(0.5f);
		}



		
		cubeStartPosY = 250;
		yield return new WaitForSeconds(0.5f);
		
		
		for (int j = 0; j < G.cols; j++)
		{
			// Each later row starts G.g higher, so upper rows land after the ones below them.
			cubeStartPosY += G.g;
			yield return new WaitForSeconds(0.1f);	
			// The landing sound is delayed 0.35 s, the base tween duration in makeCube.
			Invoke("cubeInSound", 0.35f);
			for (int i = 0; i < G.rows; i++)
			{
				makeCube(i, j, 0);	
			}
		}
		
		// Called for its side effect of writing group-size labels onto the cubes before play
		// begins.
		if(enableMatch())
		{
		}
		
	
		// The first time-attack game shows its tutorial instead of the ready sequence. tutoTouch
		// starts the ready sequence afterwards.
		if(Vars.mode == Vars.MODE.TIMEATTACK && Vars.tuto_time == 0)
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_timeAttack");
			
		}
		else
		{
			StartCoroutine(readyGoAnim());
		}
		
	}

	
	/// <summary>
	/// Same sequence as createCube, but reposCube reuses the cube objects already in the grid
	/// instead of creating new ones.
	/// </summary>
	IEnumerator resetCube() {
		
		
		float startXp = G.rows * G.g /2 - G.g/2;
		float startYp = -160  - G.cols * G.g /2 + G.g/2;
		
		bool isLocked = false;

		if(Vars.mode != Vars.MODE.TIMEATTACK)
		{
			for (int j = 0; j < G.cols; j++)
			{				
				for (int i = 0; i < G.rows; i++)
				{						
					if(Levels.cubes[G.cols-1-j,i] == -5)
					{
						isLocked = false;
						GameObject _lock = NGUITools.AddChild(parent, cubeLock);
						_lock.transform.localPosition = new Vector3(-startXp + i * G.g , startYp + j * G.g, 0);
						_lock.name = "cube_Lock";	
						grid.setLock(i, j, _lock);
					}
					if(Levels.cubes[G.cols-1-j,i] == -6)
					{
						isLocked = false;
						GameObject _lock = NGUITools.AddChild(parent, cubeNull);
						_lock.transform.localPosition = new Vector3(-startXp + i * G.g , startYp + j * G.g, 0);
						_lock.name = "cube_Null";	
						grid.setNull(i, j , _lock);
					}
					if(Levels.cubes[G.cols-1-j,i] == 9)
					{
						isLocked = false;
						GameObject _lock = NGUITools.AddChild(parent, cubeEmpty);
						_lock.transform.localPosition = new Vector3(-startXp + i * G.g , startYp + j * G.g, 0);
						_lock.name = "cube_Empty";	
						grid.setEmpty(i, j , _lock);
					}
				}			
			}

			if(isLocked)
				yield return new WaitForSeconds(0.5f);
		}
		
		cubeStartPosY = 250;
		yield return new WaitForSeconds(0.5f);
		
		
		for (int j = 0; j < G.cols; j++)
		{
			cubeStartPosY += G.g;
			yield return new WaitForSeconds(0.1f);	
			Invoke("cubeInSound", 0.35f);
			for (int i = 0; i < G.rows; i++)
			{
				reposCube(i, j, 0);	
			}
		}
		
		if(enableMatch())
		{
		}
		
	
		if(Vars.mode == Vars.MODE.TIMEATTACK && Vars.tuto_time == 0)
		{
			Vars.isTuto = true;
			Vars.pause = true;
			isStart = false;
			yield return new WaitForSeconds(0.5f);
			GameObject.Find("Panel_tuto").SendMessage("tuto_timeAttack");
			
		}
		else
		{
			StartCoroutine(readyGoAnim());
		}
		
	}

		
	/// <summary>
	/// Creates one cube above column x, chooses its color, registers it at (x, y) in the grid, and
	/// tweens it down to its slot.
	/// </summary>
	void makeCube(int x, int y, int type)
	{

		float startXp = G.rows * G.g /2 - G.g/2;
		float startYp = -160 - G.cols * G.g /2 + G.g/2;
		
		GameObject obj  = NGUITools.AddChild(parent, cubePrefab);
		obj.transform.localPosition = new Vector3(-startXp + x * G.g , cubeStartPosY, 0);
		
		// Random.Range on ints excludes the upper bound, so colors run from 1 to G.maxColor
		// inclusive.
		int num = UnityEngine.Random.Range(1, G.maxColor+1);

		// The first four tutorial stages take fixed colors from the level layout instead of random
		// ones, so the lesson board is predictable.
		if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 0 && Vars.curStage == 1) //튜토리얼 조합
		{
			num = Levels.cubes[G.cols-1-y,x];
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 1 && Vars.curStage == 3) //튜토리얼 2
		{
			num = Levels.cubes[G.cols-1-y,x];
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 2 && Vars.curStage == 4) //튜토리얼 3
		{
			num = Levels.cubes[G.cols-1-y,x];
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 3 && Vars.curStage == 5) //튜토리얼 4
		{
			num = Levels.cubes[G.cols-1-y,x];
		}

		grid.Set(x, y, obj.GetComponent<CubeScript>(), num);
		obj.GetComponent<CubeScript>().setNum(x,y);
		
	
		if(Vars.mode == Vars.MODE.ADVENTURE)
		{
			
			// Adventure codes -1 to -4 turn the cube into ice, random, skull or bomb. A cube in a
			// lock 2 or 3 cell is created hidden.
			if(Levels.cubes[G.cols-1-y,x] == -1) obj.GetComponent<CubeScript>().setIce();		
			if(Levels.cubes[G.cols-1-y,x] == -2) obj.GetComponent<CubeScript>().setRandom();		
			if(Levels.cubes[G.cols-1-y,x] == -3) obj.GetComponent<CubeScript>().setSkull();			
			if(Levels.cubes[G.cols-1-y,x] == -4) obj.GetComponent<CubeScript>().setBomb();

			if(grid.locks[x,y] == 2  || grid.locks[x,y] == 3) obj.GetComponent<CubeScript>().hide();

		}
		
		TweenPosition tp = obj.gameObject.AddComponent<TweenPosition>();
		// Each column starts x*10 higher and its tween lasts x*0.02 s longer, so a row settles
		// from left to right. For column 5 the tween starts 50 units higher and lasts 0.45 s.
		tp.from = obj.transform.localPosition + new Vector3(0, x * 10, 0);
		tp.to = new Vector3(-startXp + x * G.g , startYp + y * G.g, 0);
		tp.duration = 0.35f + x * 0.02f;
		tp.enabled = true;		
		
		obj.GetComponent<CubeScript>().bounce();
		
	}
	
	
	/// <summary>
	/// makeCube for an existing cube. The cube is lifted to the drop height, given a new color and
	/// special state, and tweened back to its slot.
	/// </summary>
	void reposCube(int x, int y, int type)
	{
		
		float startXp = G.rows * G.g /2 - G.g/2;
		float startYp = -160 - G.cols * G.g /2 + G.g/2;
		
		GameObject obj = grid.grid[x,y].gameObject;
		obj.transform.localPosition = new Vector3(-startXp + x * G.g , cubeStartPosY, 0);
		

		int num = UnityEngine.Random.Range(1, G.maxColor+1);
		
		if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 0 && Vars.curStage == 1) //튜토리얼 조합
		{
			num = Levels.cubes[G.cols-1-y,x];
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 1 && Vars.curStage == 3) //튜토리얼 2
		{
			num = Levels.cubes[G.cols-1-y,x];
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 2 && Vars.curStage == 4) //튜토리얼 3
		{
			num = Levels.cubes[G.cols-1-y,x];
		}
		else if(Vars.mode != Vars.MODE.TIMEATTACK && Vars.tuto_adv == 3 && Vars.curStage == 5) //튜토리얼 4
		{
			num = Levels.cubes[G.cols-1-y,x];
		}

		grid.Set(x, y, obj.GetComponent<CubeScript>(), num);
		obj.GetComponent<CubeScript>().setNum(x,y);
		
		
		
		if(Vars.mode == Vars.MODE.ADVENTURE)
		{
			
			if(Levels.cubes[G.cols-1-y,x] == -1) obj.GetComponent<CubeScript>().setIce();		
			if(Levels.cubes[G.cols-1-y,x] == -2) obj.GetComponent<CubeScript>().setRandom();		
			if(Levels.cubes[G.cols-1-y,x] == -3) obj.GetComponent<CubeScript>().setSkull();		
			if(Levels.cubes[G.cols-1-y,x] == -4) obj.GetComponent<CubeScript>().setBomb();

			if(grid.locks[x,y] == 2 || grid.locks[x,y] == 3) obj.GetComponent<CubeScript>().hide();
		}
		
		TweenPosition tp = obj.gameObject.AddComponent<TweenPosition>();
		tp.from = obj.transform.localPosition + new Vector3(0, x * 10, 0);
		tp.to = new Vector3(-startXp + x * G.g , startYp + y * G.g, 0);
		tp.duration = 0.35f + x * 0.02f;
		tp.enabled = true;		
		
		obj.GetComponent<CubeScript>().bounce();
		
	}

	void cubeInSound(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_cubeIn"), 0.7f);
	}
	
	/// <summary>
	/// Scans every unlocked cube, flood-fills its group, and writes the group size onto each
	/// member. Groups of 8 or more also get a delayed bling animation. Returns whether any group
	/// reaches G.minMatch. Each cube repeats its own fill, so a group of k cubes is walked k times.
	/// </summary>
	bool enableMatch(){
		
		int maxChain = 0;
		for (int i = 0; i < G.rows; i++)
		{
			for (int j = 0; j < G.cols; j++)
			{
				
				if(grid.grid[i,j] != null)
				{
					if(grid.locks[i,j] != 0) continue;
					
					List<CubeScript> cubes = GetChain(grid.grid[i,j]);							

					if(maxChain < cubes.Count) maxChain = cubes.Count;
					
					float delay = 0;
					if(cubes.Count >= 8)
					{
						// Range(1, 6) on ints yields 1 to 5, halved to a delay of 0.5, 1, 1.5, 2
						// or 2.5 s.
						float f = UnityEngine.Random.Range(1, 6);
						delay = f/2;
					}
										
					for (int k = 0; k < cubes.Count; k++)
					{
						cubes[k].setNumTxt(cubes.Count);
						if(delay > 0) 
						{
							cubes[k].setBlingAnim(delay);
						}
					}
				}				

			}
		}

		if(maxChain >= G.minMatch)
		{
			return true;
		}
		else
		{
			return false;
		}
		
	}
	
	/// <summary>
	/// Returns the cubes connected to startObj with the same num, startObj first, or an empty list
	/// for null. Visited flags are cleared and the start cell marked before the walk.
	/// </summary>
	private List<CubeScript> GetChain(CubeScript startObj) {
		
		chainList = new List<CubeScript>();


        if(startObj==null)
        {
            return chainList;
        }
		
		Type = startObj.num;		
		grid.ClearVisitedList();
		grid._visited[startObj.x, startObj.y] = true;
		
		checkLink(startObj);


		return chainList;
	}
	
	/// <summary>
	/// Depth-first walk. It adds the cube, then recurses into each neighbour returned by
	/// grid.GetNeighbours whose num equals Type. Recursion depth can reach the group size.
	/// </summary>
	void checkLink(CubeScript current) {
	
		chainList.Add(current);
		
		CubeScript[] neighbours = grid.GetNeighbours(current);
		foreach (CubeScript next in neighbours)
		{
			if(next.num == Type)
			{
				checkLink(next);
			}
		}
		
	}
	
	
	

	/// <summary>
	/// Pops a list of cubes, one every 0.04 s. It reports goal progress, spawns score and pop
	/// effects, breaks ice, counts skulls, and pools each cleared cube with its cell emptied. It
	/// then hands off to fillBlock.
	/// </summary>
	IEnumerator removeBlocks(List<CubeScript> list) {
		
		int add = 5;
		int totalAddScore = 0;

		if(Vars.mode == Vars.MODE.ADVENTURE)
		{
			// Goal progress is credited by the first cube's color and the list size, so the list
			// must not be empty.
			panel_UI.checkAdventureClear(list[0].num, list.Count);
		}

		grid.ClearVisitedList();
		
		// Sets how many score effects to wait for. addScore zeroes the count when the last effect
		// reports.
		effectCount = list.Count;
		
		for(int i=0; i<list.Count; i++)
		{
			list[i].pop();
		}
		
		int popEffectNum = 0;
		// Pop effect by group size: above 15 uses prefab 4, above 10 prefab 3, above 6 prefab 2,
		// above 3 prefab 1, else prefab 0. A 5-cube group uses prefab 1.
		if(list.Count > 15) popEffectNum = 4;
		else if(list.Count > 10) popEffectNum = 3;
		else if(list.Count > 6) popEffectNum = 2;
		else if(list.Count > 3) popEffectNum = 1;

		for(int i=0; i<list.Count; i++)
		{

			CubeScript[] neighbours = grid.GetNeighbours(list[i]);
			foreach (CubeScript next in neighbours)
			{
				// Random cubes next to any popped cube get removeRandom.
				if(next.isRandom)
				{
					next.removeRandom();
				}
			}


			//effectEx
			GameObject scoreEffect = NGUITools.AddChild(effectPanel, addScorePrefab);
			// The effect is positioned from the grid entry before that cell is cleared further
			// down.
			scoreEffect.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;
			scoreEffect.SendMessage("init", add, SendMessageOptions.DontRequireReceiver);
			
			// Effects are named by how many remain after them, so the last one is EFFECT_0 and is
			// also sent lastEffect.
			if(list.Count - (i+1) == 0) scoreEffect.SendMessage("lastEffect");
			
			scoreEffect.name = "EFFECT_" + (list.Count - (i+1));
			
			// Each cube is worth 10 more than the one before. A 4-cube group shows 5, 15, 25 and
			// 35, for 80 in total.
			totalAddScore += add;
			add += 10;

			// An ice cube only has its ice broken and stays in its cell. Any other cube is cleared
			// from the grid.
			if(grid.grid[list[i].x, list[i].y].isIce)
			{
				grid.grid[list[i].x, list[i].y].iceBreak();
			
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_ice"), 0.7f);

			}
			else if(!grid.grid[list[i].x, list[i].y].isIce)
			{
				if(grid.grid[list[i].x, list[i].y].isSkull) 
				{
					GameObject skull = NGUITools.AddChild(effectPanel, skullEffect);
					skull.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;	
					
					panel_UI.addSkull();
				}
				else
				{
					if(popEffectNum == 4)
					{
						GameObject popEffect = NGUITools.AddChild(effectPanel, popPrefab_4);
						popEffect.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;	
						popEffect.SendMessage("set", grid.grid[list[i].x, list[i].y].num, SendMessageOptions.DontRequireReceiver);
						
					}
					else if(popEffectNum == 3)
					{
						GameObject popEffect = NGUITools.AddChild(effectPanel, popPrefab_3);
						popEffect.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;	
						popEffect.SendMessage("set", grid.grid[list[i].x, list[i].y].num, SendMessageOptions.DontRequireReceiver);
					}
					else if(popEffectNum == 2)
					{
						GameObject popEffect = NGUITools.AddChild(effectPanel, popPrefab_2);
						popEffect.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;	
						popEffect.SendMessage("set", grid.grid[list[i].x, list[i].y].num, SendMessageOptions.DontRequireReceiver);
					}
					else if(popEffectNum == 1)
					{
						GameObject popEffect = NGUITools.AddChild(effectPanel, popPrefab_1);
						popEffect.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;	
						popEffect.SendMessage("set", grid.grid[list[i].x, list[i].y].num, SendMessageOptions.DontRequireReceiver);
					}
					else if(popEffectNum == 0)
					{
						GameObject popEffect = NGUITools.AddChild(effectPanel, popPrefab_0);
						popEffect.transform.localPosition = grid.grid[list[i].x, list[i].y].transform.localPosition;	
						popEffect.SendMessage("set", grid.grid[list[i].x, list[i].y].num, SendMessageOptions.DontRequireReceiver);
					}

					Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_pop"), 0.7f);
				} 
			
				// Cleared cubes are kept for reuse. nums 0 marks the cell empty for the gravity
				// passes that follow.
				removedCubes.Add ( grid.grid[list[i].x, list[i].y] );
				grid.nums[list[i].x, list[i].y] = 0;			
				grid.grid[list[i].x, list[i].y].reset();
				grid.grid[list[i].x, list[i].y] = null;
			}
			
				yield return new WaitForSeconds(0.04f);
		}
		
		
		StartCoroutine(fillBlock());
		
	}
	
	/// <summary>
	/// Applies gravity in two passes, refills from the pool, then removes skulls that reached the
	/// bottom or sit over a hidden cell. The skull removal loops back through removeBlocks until
	/// none are left, and only then does sideFillBlock run.
	/// </summary>
	IEnumerator fillBlock()
	{
		isMove = false;

		// First pass only lifts each cube that will fall, by 25 units over 0.1 s, giving a hop
		// before the drop.
		for (int j = 0; j < G.cols; j++)
		{
			for (int i = 0; i < G.rows; i++)
			{				
				if(grid.grid[i,j] != null && grid.grid[i,j].num > 0 )
				{
					int n = 0;
					for (int k = 1; k < j + 1; k++)
					{
						if (grid.nums[i, j - k] == 0  && grid.locks[i,j] != 3 && grid.locks[i,j-k] != 3 )
						{							
							n++;
						}
					}
					
					if (n > 0)
					{	
						isMove = true;
						
						CubeScript cube = grid.grid[i,j];
						
						if(cube.gameObject.GetComponent<TweenPosition>()) Destroy(cube.gameObject.GetComponent<TweenPosition>());
						
						TweenPosition tp2 = cube.gameObject.AddComponent<TweenPosition>();
						tp2.from = cube.transform.localPosition;
						tp2.to = cube.transform.localPosition + new Vector3(0 , 25, 0);
						tp2.duration = 0.1f;
						tp2.enabled = true;
					}
				}
			}
		}
		
		yield return new WaitForSeconds(0.13f);

		
		
		// Second pass counts the empty cells below each cube. Scanning from the bottom up keeps
		// that count valid: a lower cube that falls fills one empty cell and empties another below
		// this one. For example, with cells 0 and 2 empty, the cube at 1 drops to 0, and the cube
		// at 3 still counts 2 and drops to 1.
		for (int j = 0; j < G.cols; j++)
		{
			for (int i = 0; i < G.rows; i++)
			{
				
				if(grid.grid[i,j] != null && grid.grid[i,j].num > 0)
				{	
					int n = 0;
					for (int k = 1; k < j + 1; k++)
					{
						if (grid.nums[i, j - k] == 0 && grid.locks[i,j-k] != 3 )
						{							
							n++;
						}
					}
					
					if (n > 0)
					{	
						isMove = true;
						
						// A cube in a lock-3 cell never falls.
						if(grid.locks[i,j] == 3) continue;
						
						CubeScript cube = grid.grid[i,j];
						

						// Each lock-3 cell between the old and new positions adds one to the drop,
						// so the cube passes over it instead of landing in it.
						for (int k = 9; k > 0; k--)
						{
							if(grid.locks[i,k] == 3 && cube.y > k && (cube.y - n) <= k) 
							{
								n++;
							}
						}

						if(cube.gameObject.GetComponent<TweenPosition>()) Destroy(cube.gameObject.GetComponent<TweenPosition>());
						
						TweenPosition tp = cube.gameObject.AddComponent<TweenPosition>();
						tp.from = cube.transform.localPosition;
						// The extra 25 undoes the lift from the first pass.
						tp.to = cube.transform.localPosition - new Vector3(0 , G.g * n , 0) - new Vector3(0 , 25 , 0);
						tp.duration = 0.2f;
						tp.enabled = true;
						
	                    // The destination is written before the source is cleared, so the cube is
	                    // never missing from both cells. setNum then updates the cube's own
	                    // coordinates.
	                    grid.nums[cube.x, cube.y - n] = cube.num;
	                    grid.grid[cube.x, cube.y - n] = cube;
						
	                    grid.nums[cube.x, cube.y] = 0;
	                    grid.grid[cube.x, cube.y] = null;
	
	                    cube.setNum(cube.x, cube.y - n);        
	
	                    cube.bounce();


						// A cube that lands in a lock 2 or 3 cell is hidden; anywhere else it is
						// shown.
						if(grid.locks[cube.x,cube.y] == 2 || grid.locks[cube.x,cube.y] == 3) cube.hide();
						else cube.show();
					
					}
				}
			}
		}


		// Empty cells left after the drop are refilled from the pool.
		if(removedCubes.Count > 0)
		{
			moveFill_timeAttack();
		}


		if (isMove)
		{
			yield return new WaitForSeconds(0.1f);
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_cubeIn"), 0.3f);
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return new WaitForSeconds(0.05f);
		}
	

		// The grid is full again here, so every cell is read without a null check.
		List<CubeScript> chains = new List<CubeScript>();
		
		for (int i = 0; i < G.rows; i++)
		{
			for (int j = 0; j < G.cols; j++)
			{
				// Skulls on the bottom row, or above a lock 2 or 3 cell, are removed like a popped
				// group.
				if(grid.grid[i,j].isSkull && j ==0)
				{
					chains.Add(grid.grid[i,j]);
				}
				else if(grid.grid[i,j].isSkull)
				{
					if(grid.locks[i,j-1]==2 || grid.locks[i,j-1]==3)
					{
						chains.Add(grid.grid[i,j]);
					}
				}
			}			
		}

		if(chains.Count > 0)
		{
			StartCoroutine(removeBlocks(chains));			
		}
		else
		{
			StartCoroutine(sideFillBlock());	
		}
		
	}

	/// <summary>
	/// Gravity pass without the hop. Cubes fall over the empty cells below them, the drop shrinks
	/// by one for each lock-3 cell between the old and new positions, and cubes in lock-3 cells
	/// stay put.
	/// </summary>
	void moveFill()
	{
		for (int y = 0; y < G.cols; y++)
		{
			for (int x = 0; x < G.rows; x++)
			{				
				if(grid.grid[x,y] != null && grid.grid[x,y].num > 0 )
				{
					int n = 0;
					for (int k = 1; k < y + 1; k++)
					{
						if (grid.nums[x, y - k] == 0  && grid.locks[x,y-k] != 3 )
						{							
							n++;
						}
					}
					
					if (n > 0)
					{

						if(grid.locks[x,y] == 3) continue;
						isMove = true;						
						
						CubeScript cube = grid.grid[x,y];

						Debug.Log ("-----------" + cube.name + "    "+ n);



						for (int k = 1; k < 9; k++)
						{
							if(grid.locks[x,k] == 3 && cube.y > k && (cube.y - n) <= k) 
							{
								n--;
								Debug.Log ("add N  " + cube.y + ">"+k+"    "+(cube.y - n) +"<="+ k);
							}
						}
						Debug.Log ("==========="+ grid.grid[x,y].name + "    "+ n);

						
						if(cube.gameObject.GetComponent<TweenPosition>()) Destroy(cube.gameObject.GetComponent<TweenPosition>());
						
						TweenPosition tp = cube.gameObject.AddComponent<TweenPosition>();
						tp.from = cube.transform.localPosition;
						tp.to = cube.transform.localPosition - new Vector3(0 , G.g * n, 0);
						tp.duration = 0.2f;
						tp.enabled = true;
						
						grid.nums[cube.x, cube.y - n] = cube.num;
						grid.grid[cube.x, cube.y - n] = cube;
						
						grid.nums[cube.x, cube.y] = 0;
						grid.grid[cube.x, cube.y] = null;
						
						cube.setNum(cube.x, cube.y - n);        						
						cube.bounce();
						
						if(grid.locks[cube.x,cube.y] == 2 || grid.locks[cube.x,cube.y] == 3) cube.hide();
						else cube.show();
						
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Refills each column's empty cells, bottom up, with pooled cubes given new random colors.
	/// Refill cubes are stacked above the board from row G.cols upward, then tweened down to their
	/// cells; two holes at the top of a column start at rows G.cols and G.cols+1. Each hole takes
	/// the front pool entry, and the pool is emptied at the end.
	/// </summary>
	void moveFill_timeAttack()
	{
		for (int x = 0; x < G.rows; x++)
		{
			int getLine = 0;

			List<CubeScript> moveCubes = new List<CubeScript>();

			for (int y = 0; y < G.cols; y++)
			{
				if(grid.nums[x,y] == 0)
				{
					float startXp = G.rows * G.g /2 - G.g/2;
					float startYp = -160 - G.cols * G.g /2 + G.g/2;
					
					int num = UnityEngine.Random.Range(1, G.maxColor+1);
					
					removedCubes[0].setNum(x,y);
					removedCubes[0].set(num);
					
					grid.grid[x,y] = removedCubes[0];
					grid.nums[x,y] = num;
					
					removedCubes[0].transform.localPosition = new Vector3(-startXp + x * G.g , startYp + (G.cols+getLine) * G.g, 0);
					
					moveCubes.Add(removedCubes[0]);
					
					removedCubes.RemoveAt(0);
					
					getLine ++;
					
				}
			}

			for (int k = 0; k < moveCubes.Count; k++)
			{
				CubeScript cube = moveCubes[k];

				float startXp = G.rows * G.g /2 - G.g/2;
				float startYp = -160 - G.cols * G.g /2 + G.g/2;
				
				if(cube.gameObject.GetComponent<TweenPosition>()) Destroy(cube.gameObject.GetComponent<TweenPosition>());
				
				TweenPosition tp = cube.gameObject.AddComponent<TweenPosition>();
				tp.from = cube.transform.localPosition;
				
				tp.to = new Vector3(-startXp + cube.x * G.g , startYp + cube.y * G.g, 0);
				
				tp.duration = 0.2f;
				tp.enabled = true;		
				
				cube.bounce();
				
			}
		}			
		
		removedCubes.Clear();
	}
	
	
	/// <summary>
	/// Closes fully empty columns by shifting the columns to their right to the left, then ends the
	/// move. After the shift it relabels groups and checks adventure goals, turns and time-over. In
	/// adventure turn mode, a board with no playable group ends the round as a win or a turnOver.
	/// Finally every bomb cube runs checkBoom.
	/// </summary>
	IEnumerator sideFillBlock()
	{
		List<int> emptyLine = new List<int>();
		for (int i = 0; i < G.rows; i++)
		{
			int fill = 0;
			for (int j = 0; j < G.cols; j++)
			{
				if (grid.nums[i, j] > 0)
				{
					fill++;
				}
			}
			if (fill == 0)
			{
				emptyLine.Add(i);
			}
		}

		// Each column moves left by the number of empty columns to its left. With columns 2 and 5
		// empty, column 3 moves 1 and column 6 moves 2. Scanning left to right means each
		// destination is already vacated.
		for (int i = 0; i < G.rows; i++)
		{
			int moveCnt = 0;
			for (int j = 0; j < emptyLine.Count; j++ )
			{
				if(i > emptyLine[j])
				{
					moveCnt++;
				}
			}
			
			if (moveCnt > 0)
			{			
				for (int j = 0; j < G.cols; j++)
                {
					CubeScript cube = grid.grid[i,j];

					if(cube != null)
					{
						if(cube.gameObject.GetComponent<TweenPosition>()) Destroy(cube.gameObject.GetComponent<TweenPosition>());
						
						TweenPosition tp = cube.gameObject.AddComponent<TweenPosition>();
						tp.from = cube.transform.localPosition;
						tp.to = cube.transform.localPosition - new Vector3( G.g*moveCnt, 0, 0 );
						tp.duration = 0.2f;
						tp.enabled = true;
						
						grid.nums[cube.x - moveCnt, cube.y] = cube.num;
						grid.nums[cube.x, cube.y] = 0;
						
						grid.grid[cube.x - moveCnt, cube.y] = cube;
						grid.grid[cube.x, cube.y] = null;
						
						cube.setNum(cube.x - moveCnt, cube.y);

					}
				}
			}
		}

		yield return new WaitForSeconds(0.25f);
		
		// The booster selection is cleared only here, once the removal it started has finished.
		useItemNum = 0;

		if(enableMatch())
		{
			isSelected = false;
			
			if(Vars.mode == Vars.MODE.ADVENTURE)
			{
				if(panel_UI.isTurnMode)
				{
					// Waiting for pending effects lets this move's score count before the goal
					// check.
					while(effectCount > 0)
					{
						yield return new WaitForSeconds(0.1f);
					}

					if(panel_UI.clearCheck())
					{
						gameWin();
					}
					else
					{
						// A hammer removal does not use a turn.
						if(!isHammer) panel_UI.checkTurn();
						isHammer = false;
					}
				}
				else if(panel_UI.isTimeAttack)
				{
					while(effectCount > 0)
					{
						yield return new WaitForSeconds(0.1f);
					}

					// In adventure time mode, the clock running out ends the round as a win if the
					// goals are met, else as a loss.
					if(isTimeOver) 
					{
						if(panel_UI.clearCheck())
						{
							gameWin();
						}
						else
						{
							gameOver_time();
						}
					}
				}
			}
			
			
			
			if(Vars.mode == Vars.MODE.TIMEATTACK)
			{
				while(effectCount > 0)
				{
					yield return new WaitForSeconds(0.1f);
				}
				
				if(isTimeOver) 
				{
					gameOver_time();
				}
			}
			
			
		}
		else if(Vars.mode == Vars.MODE.ADVENTURE && panel_UI.isTurnMode)
		{
			// No chain is left, so the round ends here: a win when every goal is met, else out of
			// turns. Time modes end when their clock runs out.
			while(effectCount > 0)
			{
				yield return new WaitForSeconds(0.1f);
			}
			if(panel_UI.clearCheck()) gameWin();
			else turnOver();
		}
		
		
		
		// Bomb cubes are checked after every move, once the board has settled.
		for (int j = 0; j < G.rows; j++)
		{
			for (int k = 0; k < G.cols; k++)
			{
				if(grid.grid[j, k] != null && grid.grid[j, k].isBoom)
				{
					grid.grid[j, k].checkBoom();
				}
			}		
		}

	}

	/// <summary>
	/// Simpler gravity used during the win bonus. It ignores locks, drops cubes in 0.1 s without
	/// the hop, refills from the pool, and relabels the groups.
	/// </summary>
	IEnumerator fillBlock2()
	{
		for (int j = 0; j < G.cols; j++)
		{
			for (int i = 0; i < G.rows; i++)
			{				
				if(grid.grid[i,j] != null && grid.grid[i,j].num > 0 )
				{
					int n = 0;
					for (int k = 1; k < j + 1; k++)
					{
						if (grid.nums[i, j - k] == 0)
						{							
							n++;
						}
					}
					
					if (n > 0)
					{	
						CubeScript cube = grid.grid[i,j];
						
						if(cube.gameObject.GetComponent<TweenPosition>()) Destroy(cube.gameObject.GetComponent<TweenPosition>());
						
						TweenPosition tp = cube.gameObject.AddComponent<TweenPosition>();
						tp.from = cube.transform.localPosition;
						tp.to = cube.transform.localPosition - new Vector3(0 , G.g * n , 0);
						tp.duration = 0.1f;
						tp.enabled = true;
						
						grid.nums[cube.x, cube.y - n] = cube.num;
						grid.grid[cube.x, cube.y - n] = cube;
						
						grid.nums[cube.x, cube.y] = 0;
						grid.grid[cube.x, cube.y] = null;
						
						cube.setNum(cube.x, cube.y - n);
						
						cube.bounce();
						
					}
				}
			}
		}
		
		
		moveFill_timeAttack();
		
		yield return new WaitForSeconds(0.1f);
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_cubeIn"), 0.3f);
		
		if(enableMatch())
		{			
		}
		
	}
	
	
	
	
	/// <summary>
	/// Passes score to the panel. When isLast is true, effectCount is zeroed, which releases the
	/// wait loops in sideFillBlock and waitEffectEnd.
	/// </summary>
	public void addScore(int num, bool isLast){
		
		if(isLast) effectCount = 0;
		
		panel_UI.addScore(num);
	}


	/// <summary>
	/// Stops the UI, waits until at most one effect is pending and about one more second has
	/// passed, then declares the win.
	/// </summary>
	public void gameWinCheck(){
		panel_UI.gameEnd();
		StartCoroutine(waitEffectEnd());
	}

	IEnumerator waitEffectEnd(){
		while( effectCount > 1)
		{
			yield return new WaitForSeconds(0.01f);
		}

		yield return new WaitForSeconds(1.01f);
		gameWin();
	}
	
	/// <summary>
	/// The gameEnd guard lets the first of gameWin, gameOver, gameOver_time or turnOver decide the
	/// round; any later call returns.
	/// </summary>
	public void gameWin(){
		if(gameEnd)return;

		panel_UI.gameEnd();

		gameEnd = true;
		gameOverPanel.SendMessage("win");
	}
	
	public void gameOver(){
		if(gameEnd)return;
		
		panel_UI.gameEnd();
		
		gameEnd = true;

		gameOverPanel.SendMessage("lose");
	}
	
	/// <summary>
	/// If effects from a move are still pending, sideFillBlock ends the round after they finish
	/// instead of ending it here.
	/// </summary>
	public void timeOver(){
		isTimeOver = true;
		if(effectCount == 0) gameOver_time();
	}
	
	public void gameOver_time(){
		if(gameEnd) return;
		Debug.Log ("gameOver_time");
		
		panel_UI.gameEnd();
		gameEnd = true;
		isSelected = true;
		Vars.pause = true;
		gameOverPanel.SendMessage("lose");
	}
	
	public void turnOver(){
		
		if(gameEnd)return;
		
		Debug.Log ("turnOver");
		panel_UI.gameEnd();
		gameEnd = true;
		isSelected = true;
		gameOverPanel.SendMessage("lose");
	}
	

	/// <summary>
	/// Shows the explosion, marks the loss as bomb-caused so no continue is offered, and calls
	/// gameOver after 2 s.
	/// </summary>
	public void boom(GameObject obj){
		
		GameObject b_obj = NGUITools.AddChild(effectPanel, boomEffect);
		b_obj.transform.localPosition = obj.transform.localPosition;
	
		GameObject b_obj2 = NGUITools.AddChild(effectPanel, bombEffect);
		b_obj2.transform.localPosition = obj.transform.localPosition;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_boom"), 0.8f);
		
		isBoomEnd = true;
		
		Invoke("gameOver", 2f);		
	}


	/// <summary>
	/// Opens the booster shop for one item and marks it open for Escape handling.
	/// </summary>
	void buyItem(int itemNum){
		isBuyItem = true;
		boosterShopPanel.SendMessage("show", itemNum, SendMessageOptions.DontRequireReceiver);
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
	}

	public void buyItemClose(){
		isBuyItem = false;
	}

	/// <summary>
	/// Clears the booster selection and refreshes item counts; play stays paused here.
	/// </summary>
	public void buyItemComplete(){
		useItemNum = 0;
		panel_UI.setItemCount();
		Vars.pause = true;
	}
	
	/// <summary>
	/// Swaps the booster shop for the not-enough-gold panel and pauses play.
	/// </summary>
	public void notEnoughGold(){
		boosterShopPanel.SendMessage("hide");
		notEnoughPanel.SendMessage("goldShow");
		isNotGold = true;

		Vars.pause = true;
	}

	/// <summary>
	/// After the round has ended, closing this panel returns to the continue offer. During play it
	/// just unpauses.
	/// </summary>
	public void notEnoughGoldclose(){
		if(gameEnd)
		{
			notEnoughPanel.transform.localPosition = new Vector3(5000, 0, 0);
			isNotGold = false;
			
			continueCheck();
		}
		else
		{
			Vars.pause = false;
			isNotGold = false;
		}
	
	}

	
	
	/// <summary>
	/// Booster button handler. The item number is the digit at index 5 of the button name. With no
	/// booster selected, an item with no stock opens its shop, and one with stock is selected.
	/// Pressing the selected item again deselects it. Pressing another item while one is selected
	/// does nothing.
	/// </summary>
	void useItem(GameObject obj){
		if(!isStart) return;
		if(gameEnd) return;
		if(Vars.pause) return;
		
		
		int num = int.Parse(obj.name.Substring(5, 1));
		
		if(num == 1 && Vars.item_1 == 0 && useItemNum==0) 
		{
			buyItem(1);
			return;
		}
		if(num == 2 && Vars.item_2 == 0 && useItemNum==0) 
		{
			buyItem(2);
			return;
		}
		if(num == 3 && Vars.item_3 == 0 && useItemNum==0) 
		{
			buyItem(3);
			return;
		}


		if(useItemNum == num)
		{
			bg.alpha = 1f;
			useItemNum = 0;
			obj.GetComponent<UISprite>().spriteName = "item_window";
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_pop"), 0.5f);
			panel_UI.hideItemScript();
		}
		else if(useItemNum == 0)
		{
			if(panel_UI.itemCountCheck(num))
			{
				Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item"), 0.5f);
				bg.alpha = 0.5f;
				useItemNum = num;
				panel_UI.selectItem(useItemNum);
				panel_UI.showItemScript(useItemNum);
			}
		}
			
		
	}
	
	/// <summary>
	/// Closes the color picker and restores input and the background after a booster is canceled.
	/// </summary>
	public void itemUseCancel(){
		colorChangerPanel.transform.localPosition = new Vector3(2000, 0, 0);
		Vars.pause = false;
		isSelected = false;
		useItemNum = 0;
		bg.alpha = 1f;
	}
	
	//항목1해머
	IEnumerator hammer(CubeScript cube){
		// Charges the hammer at once and plays its effect for 0.6 s. It then pops selectCube on
		// its own through removeBlocks, as a one-cube list that bypasses G.minMatch.
		isSelected = true;
		panel_UI.useItem(1);
		useItemNum = 0;
		bg.alpha = 1f;
		

		GameObject eff = NGUITools.AddChild(effectPanel, hammerEffect);
		eff.transform.localPosition = new Vector3(1000, 0 ,0);
		eff.SendMessage("setPos", selectCube.transform.localPosition, SendMessageOptions.DontRequireReceiver);
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item_bomb_move"), 0.9f);
		yield return new WaitForSeconds(0.3f);
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item_bomb"), 0.9f);
		yield return new WaitForSeconds(0.3f);

		chainList = new List<CubeScript>();
		chainList.Add(selectCube);

		isHammer = true;
		StartCoroutine(removeBlocks(chainList));

	}
	
	//항목2마법봉
	IEnumerator magicStick(CubeScript cube){
		// Recolors the tapped cube and its up to eight neighbours in the 3x3 block to the tapped
		// color, skipping skulls and cells off the grid; a corner cube changes 4 cells. The item
		// is charged after the 0.7 s effect. No removal runs, so the player then taps the new
		// group.
		isSelected = true;
		
		GameObject eff = NGUITools.AddChild(effectPanel, magicSticEffect);
		eff.transform.localPosition = selectCube.transform.localPosition + new Vector3(10, -10, 0);
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item_magicStic"), 1f);
		
		yield return new WaitForSeconds(0.5f);
		
		
		int changeNum = cube.num;
		List<CubeScript> changeList = new List<CubeScript>();
		changeList.Add(cube);
		if(cube.y - 1 >= 0) changeList.Add(grid.grid[cube.x, cube.y - 1]);
		if(cube.y + 1 < G.cols) changeList.Add(grid.grid[cube.x, cube.y + 1]);
		
		if(cube.x - 1 >= 0) 
		{
			changeList.Add(grid.grid[cube.x - 1, cube.y]);
			if(cube.y - 1 >= 0) changeList.Add(grid.grid[cube.x - 1, cube.y - 1]);
			if(cube.y + 1 < G.cols) changeList.Add(grid.grid[cube.x - 1, cube.y + 1]);
		}
		if(cube.x + 1 < G.rows) 
		{
			changeList.Add(grid.grid[cube.x + 1, cube.y]);
			if(cube.y - 1 >= 0) changeList.Add(grid.grid[cube.x + 1, cube.y - 1]);
			if(cube.y + 1 < G.cols) changeList.Add(grid.grid[cube.x + 1, cube.y + 1]);
		}

		
		for(int i=0; i<changeList.Count; i++)
		{
			if(changeList[i] != null && !changeList[i].isSkull)
			{
				changeList[i].setChage(changeNum);
				grid.nums[changeList[i].x, changeList[i].y] = changeNum;
			}
		}
	
		yield return new WaitForSeconds(0.7f);
		
		
		panel_UI.useItem(2);
		useItemNum = 0;
		bg.alpha = 1f;
		
		isSelected = false;
		
		if(enableMatch())
		{
		}
	}
	
	/// <summary>
	/// Starts the color changer: input locks and the picker opens over the tapped cube.
	/// </summary>
	void changeColor(CubeScript cube){
		
		
		isSelected = true;
		setColorChanger();

		
	}
	
	//항목3 색변환
	void setColorChanger(){
		// Pauses play and opens the picker, previewing the tapped cube's current color.
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		Vars.pause = true;
		colorChangerPanel.transform.localPosition = new Vector3(0, 0, 0);
		
		colorChangerPreview.transform.localPosition = selectCube.transform.localPosition;
		colorChangerPreview.spriteName = "bricks_" + selectCube.num;

		// Only colors within G.maxColor are offered: 3 hides choices 4 and 5, 4 hides 5, and
		// anything else shows both.
		if(G.maxColor == 3)
		{
			brick4.SetActive(false);
			brick5.SetActive(false);
		}
		else if(G.maxColor == 4)
		{
			brick4.SetActive(true);
			brick5.SetActive(false);
		}
		else
		{
			brick4.SetActive(true);
			brick5.SetActive(true);
		}


		// The picker row sits 90 units above the tapped cube.
		colorChanger.transform.localPosition = new Vector3(0, (selectCube.transform.localPosition.y+90), 0);
	}
	
	
	/// <summary>
	/// Closing without a choice unlocks input and keeps the item unused.
	/// </summary>
	void colorChangeCloseClick(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		Vars.pause = false;
		isSelected = false;
		colorChangeClose();
	}
	
	/// <summary>
	/// The picker stays open during tutorials.
	/// </summary>
	void colorChangeClose(){
		if(Vars.isTuto) return;
		
		colorChangerPanel.transform.localPosition = new Vector3(2000, 0, 0);
	}
	
	void setChangeColor(GameObject obj){
		if(Vars.isTuto) return;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item"), 0.5f);
		// The chosen color is the digit at index 6 of the button name.
		int num = int.Parse(obj.name.Substring(6, 1));	

		StartCoroutine(change(num));		
		panel_UI.useItem(3);
		useItemNum = 0;
		bg.alpha = 1f;
		
		colorChangeClose();
	}
	
	/// <summary>
	/// After 0.5 s recolors selectCube, drops its ice and random state, updates nums, and releases
	/// input. No pop runs.
	/// </summary>
	IEnumerator change(int num){
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item_rainbow"), 1f);
		
		GameObject eff = NGUITools.AddChild(effectPanel, changeEffect);
		eff.transform.localPosition = selectCube.transform.localPosition + new Vector3(-4, +2, 0);
		
		yield return new WaitForSeconds(0.5f);
		
		selectCube.set(num);
		selectCube.isIce = false;
		selectCube.isRandom = false;
		grid.nums[selectCube.x, selectCube.y] = num;
		
		Vars.pause = false;
		isSelected = false;
		
		
		if(enableMatch())
		{
		}
	}
	
	//골드샵 보이기
	void buyGold(){
		// Opens the gold shop only during live, unpaused play, canceling any selected booster
		// first.
		if(Vars.pause) return;
		if(!isStart) return;
		if(gameEnd) return;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		if(useItemNum!=0)
		{
			panel_UI.itemUseCancel();
			useItemNum = 0;
		}
		isNotGold = false;
		isBuyGold = true;
		Vars.pause = true;
		goldShopPanel.SendMessage("show");
	}

	/// <summary>
	/// After the round ends, the not-enough panel is moved off screen instead of hidden, and the
	/// shop opens without the button sound or booster cancel.
	/// </summary>
	void buyGoldFromNotEnough(){

		if(gameEnd)
		{
			notEnoughPanel.transform.localPosition = new Vector3(5000, 0, 0);
			
			isNotGold = false;
			isBuyGold = true;
			Vars.pause = true;
			goldShopPanel.SendMessage("show");
		}
		else
		{
			notEnoughPanel.SendMessage("hide");
			
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
			if(useItemNum!=0)
			{
				panel_UI.itemUseCancel();
				useItemNum = 0;
			}
			isNotGold = false;
			isBuyGold = true;
			Vars.pause = true;
			goldShopPanel.SendMessage("show");
		}
	}
	
	/// <summary>
	/// After the round ends, closing the gold shop returns to the continue offer.
	/// </summary>
	void closeGold(){
		isBuyGold = false;
		if(gameEnd)
		{
			continueCheck();
		}
	}
	
	
	//일시 정지
	void pauseGameClick(){
		// pauseGame runs 0.2 s after the button sound.
		if(Vars.isTuto) return;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 0.5f);
		Invoke("pauseGame", 0.2f);
	}
	
	
	/// <summary>
	/// Cancels any selected booster, pauses play, and shows the pause panel.
	/// </summary>
	void pauseGame(){
		
		if(useItemNum!=0)
		{
			panel_UI.itemUseCancel();
			useItemNum = 0;
		}
		
		Vars.pause = true;
		isPause = true;
		pausePanel.SendMessage("show");
	}
	
	/// <summary>
	/// Resumes play when the pause panel closes.
	/// </summary>
	void closePause(){
		Vars.pause = false;
		isPause = false;
	}

	/// <summary>
	/// Shows an interstitial ad when one is ready, then loads the Main scene.
	/// </summary>
	public void exitGame(){
		if(Singleton<AdMobManager>.Instance.IsInterstisialsAdReady)
		{
			Singleton<AdMobManager>.Instance.ShowInterstitialAd();
		}
		
		Application.LoadLevel("Main");	 
	}

	/// <summary>
	/// Moves every cube to (0, 1000) until resetCube drops it back in, then restarts the round
	/// through GameInit.
	/// </summary>
	public void replay(){
		for (int j = 0; j < G.cols; j++)
		{
			for (int i = 0; i < G.rows; i++)
			{
				grid.grid[i,j].transform.localPosition = new Vector3(0, 1000, 0); 
			}			
		}

		GameInit();

	}


	public void nextPlay(){
		// Advances to the next stage. In test mode the level is only loaded by name. Otherwise the
		// cubes are moved aside and the round restarts with the new palette.
		Vars.curStage++;
		
		if(Vars.test)
		{
			Singleton<Levels>.Instance.loadGame(Vars.curStage.ToString());
		}
		else
		{
			Singleton<Levels>.Instance.Load(Vars.curStage);
			
			for (int j = 0; j < G.cols; j++)
			{
				for (int i = 0; i < G.rows; i++)
				{
					grid.grid[i,j].transform.localPosition = new Vector3(0, 1000, 0); 
				}			
			}

			nextAdventure();
		}
	}




	/// <summary>
	/// Blocks Escape and starts the end-of-round bonus.
	/// </summary>
	public void winScoreCheck(){
		gameEndNext = true;
		StartCoroutine(winScoreAdd());
	}

	/// <summary>
	/// A bomb loss skips the continue offer and goes straight to the next motion of the game-over
	/// panel.
	/// </summary>
	public void continueCheck(){
		if(isBoomEnd)
		{
			isBoomEnd = false;
			continueNo();
		}
		else
		{
			isContinue = true;
			continuePanel.SendMessage("show");
		}
	}

	/// <summary>
	/// A continue costs 7 gold, saved at once. With less gold, the not-enough-gold panel opens
	/// instead.
	/// </summary>
	public void continueYes(){
		isContinue = false;
		continuePanel.SendMessage("hide");

		if(Vars.gold >= 7) 
		{
			Vars.gold -= 7;
			
			PlayerPrefs.SetInt("gold", Vars.gold);

			panel_UI.continueGame();
			StartCoroutine(continueReady());

			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidGoogleAnalytics.instance.SendEvent(
					"Continue",
					Vars.curStage.ToString(),
					"1",
					0
					);
			}
		}
		else
		{
			notEnoughGold();
		}
	}

	/// <summary>
	/// Replays the ready countdown, then clears the end state and resumes input and the clock.
	/// </summary>
	IEnumerator continueReady(){
		readyTxt.enabled = true;
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_ready"), 0.5f);
		
		readyTxt.text = "READY";
		
		
		readyTxt.animation.Play("Panel_In");
		yield return new WaitForSeconds(1.5f);
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_start"), 0.5f);
		readyTxt.text = "START !!";
		readyTxt.animation.Play("Panel_In");
		yield return new WaitForSeconds(1.5f);
		readyTxt.enabled = false;
		

		gameEnd = false;

		selectCube = null;

		Vars.pause = false;
		isSelected = false;
		isTimeOver = false;		
		
		panel_UI.continueStart();
	}

	/// <summary>
	/// Declines the continue and advances the game-over panel.
	/// </summary>
	public void continueNo(){
		isContinue = false;
		continuePanel.SendMessage("hide");
		gameOverPanel.SendMessage("nextMotion");
		
	}
	
	/// <summary>
	/// End-of-round bonus. It launches one meteor per unit returned by panel_UI.getTimeCount, each
	/// at a cell picked below. After all are launched, each meteor is popped 0.25 s apart with a
	/// fillBlock2 after each, and the game-over panel moves on.
	/// </summary>
	IEnumerator winScoreAdd(){
		int cnt = panel_UI.getTimeCount();

		List<int> ran = new List<int>();

		// Cells are encoded as x*10 + y. x steps by 3 modulo 10, so from 7 it visits 0, 3, 6, 9,
		// 2, 5, 8, 1, 4, 7 before repeating, while y is random. A repeated cell gets up to two
		// fresh y draws, and the second draw is added without a check.
		int x = UnityEngine.Random.Range(0, 10);
		for(int i=0; i<cnt; i++)
		{
			int y = UnityEngine.Random.Range(0, 10);
			
			x += 3;
			if(x >= 10) x -= 10;

			int ranNum = x*10 + y;
			if(ran.Contains(ranNum))
			{
				y = UnityEngine.Random.Range(0, 10);
				ranNum = x*10 + y;
				if(ran.Contains(ranNum))
				{
					y = UnityEngine.Random.Range(0, 10);
					ranNum = x*10 + y;
					ran.Add(ranNum);
				}
				else
				{
					ran.Add(ranNum);
				}
			}
			else
			{
				ran.Add(ranNum);
			}

			
		}



		yield return new WaitForSeconds(0.3f);
		
		List<GameObject> bombList = new List<GameObject>();
		for(int j=0; j<cnt; j++)
		{
			GameObject eff = NGUITools.AddChild(effectPanel, meteoEffect);
			eff.transform.localPosition = new Vector3(1000, 0, 0);
			eff.transform.localScale = new Vector3(2, 2, 1);
			
			// The code decodes as column ran/10 and row ran%10; 37 is grid cell (3, 7).
			CubeScript cube = grid.grid[ran[j]/10, ran[j]%10];			
			eff.SendMessage("setPos", cube.transform.localPosition, SendMessageOptions.DontRequireReceiver);
			eff.SendMessage("setCube", cube, SendMessageOptions.DontRequireReceiver);
			
			
			bombList.Add(eff);
			
			Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item_bomb_move"), 0.5f);
			yield return new WaitForSeconds(0.15f);
			
			// The panel is asked to count down one unit per meteor launched.
			panel_UI.checkTurnEnd();
			
			
		}
		if(cnt > 0) 
			yield return new WaitForSeconds(1.9f);
		else
			yield return new WaitForSeconds(0.3f);

		for(int k=0; k<bombList.Count; k++)
		{
			bombList[k].SendMessage("pop");
			
			yield return new WaitForSeconds(0.25f);
			
			StartCoroutine(fillBlock2());	
			

		}

		if(cnt > 0) 
			yield return new WaitForSeconds(0.25f * 3.6f);

		gameOverPanel.SendMessage("nextMotion");
	}


	/// <summary>
	/// True when cube is not already listed in lastChangeList.
	/// </summary>
	bool isNoContains(CubeScript cube){
		if(lastChangeList.Contains(cube))
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Clears the 3x3 block around cube, listing each cell once, and adds a 1000-point score
	/// effect. The cleared cubes are pooled for the next refill, and listed cells that hold no cube
	/// are skipped.
	/// </summary>
	void meteoBomb(CubeScript cube){

		lastChangeList = new List<CubeScript>();

		if(isNoContains(cube))
		{
			lastChangeList.Add(cube);
		}

		if(cube.y - 1 >= 0 && isNoContains(grid.grid[cube.x, cube.y - 1])) lastChangeList.Add(grid.grid[cube.x, cube.y - 1]);
		if(cube.y + 1 < G.cols && isNoContains(grid.grid[cube.x, cube.y + 1]) ) lastChangeList.Add(grid.grid[cube.x, cube.y + 1]);
		
		if(cube.x - 1 >= 0) 
		{
			if(isNoContains(grid.grid[cube.x - 1, cube.y])) lastChangeList.Add(grid.grid[cube.x - 1, cube.y]);
			if(cube.y - 1 >= 0 && isNoContains(grid.grid[cube.x - 1, cube.y - 1])) lastChangeList.Add(grid.grid[cube.x - 1, cube.y - 1]);
			if(cube.y + 1 < G.cols  && isNoContains(grid.grid[cube.x - 1, cube.y + 1])) lastChangeList.Add(grid.grid[cube.x - 1, cube.y + 1]);
		}
		if(cube.x + 1 < G.rows) 
		{
			if(isNoContains(grid.grid[cube.x + 1, cube.y])) lastChangeList.Add(grid.grid[cube.x + 1, cube.y]);
			if(cube.y - 1 >= 0  && isNoContains(grid.grid[cube.x + 1, cube.y - 1])) lastChangeList.Add(grid.grid[cube.x + 1, cube.y - 1]);
			if(cube.y + 1 < G.cols && isNoContains(grid.grid[cube.x + 1, cube.y + 1])) lastChangeList.Add(grid.grid[cube.x + 1, cube.y + 1]);
		}
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_ice"), 0.4f);
		
		GameObject scoreEffect = NGUITools.AddChild(effectPanel, addScorePrefab);
		scoreEffect.transform.localPosition = cube.transform.localPosition;
		scoreEffect.SendMessage("init", 1000, SendMessageOptions.DontRequireReceiver);
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_item_bomb"), 2f);

		for(int k=0; k<lastChangeList.Count; k++)
		{
			if(lastChangeList[k] != null)
			{
				lastChangeList[k].pop();
				
				GameObject popEffect = NGUITools.AddChild(effectPanel, popPrefab_4);
				popEffect.transform.localPosition = grid.grid[lastChangeList[k].x, lastChangeList[k].y].transform.localPosition;	
				popEffect.SendMessage("set", grid.grid[lastChangeList[k].x, lastChangeList[k].y].num, SendMessageOptions.DontRequireReceiver);
				
				removedCubes.Add ( grid.grid[lastChangeList[k].x, lastChangeList[k].y] );
				grid.nums[lastChangeList[k].x, lastChangeList[k].y] = 0;			
				grid.grid[lastChangeList[k].x, lastChangeList[k].y].reset();
				grid.grid[lastChangeList[k].x, lastChangeList[k].y] = null;

			}
		}

	}

}
