/*
 * Runs a series of step-by-step tutorials on an overlay panel, shown by moving it to the origin
 * and hidden by parking it far below. Each tuto_* method is a small state machine keyed on
 * touchNum: one call builds the screen for the current step (text, pointer hand, highlight box,
 * sample cubes from makeCube) and then advances touchNum, and a sequence's first step also records
 * the sequence in tutoNum. handClick is reached through the background collider's UIButtonMessage;
 * it reads both counters, usually hides the panel, sometimes notifies the GameManager, and uses
 * Invoke to run the same tuto_* method again after a delay. A sequence ends in one of two ways: a
 * last step resets touchNum to 0 and calls touch, or screenTouch does the same reset and calls
 * touch 0.3 seconds later. touch hands control back to manager.tutoTouch. Steps are scheduled by
 * string name, so renaming a tuto_* method, touch or showBtn silently breaks the Invoke calls that
 * name it.
 */
using System;
using System.Linq;
using UnityEngine;

public class Panel_tuto : MonoBehaviour {

	////////////////////////////////////////////
	/// 변수
	////////////////////////////////////////////
	public GameManager manager;
	
	/// <summary>
	/// Parent of the sample cubes. Steps that rebuild the board destroy all of its children first.
	/// </summary>
	public GameObject cubePanel;
	/// <summary>
	/// makeCube instantiates this under cubePanel. It must carry a CubeScript, because makeCube
	/// calls set and setNumTxt on it.
	/// </summary>
	public GameObject cubePrefab;
	
	/// <summary>
	/// Its legacy Animation plays ItemScriptAnim at every text change. Some item steps deactivate
	/// it while the player acts, and the following step reactivates it.
	/// </summary>
	public GameObject scriptBox;
	/// <summary>
	/// Carries a UILabel that is rewritten per step to either a continue wording or a start
	/// wording, chosen by country in the same way as scriptTxt.
	/// </summary>
	public GameObject touchToStartBtn;
	/// <summary>
	/// Pointer that is moved to a fixed local position in steps that point at something, and
	/// deactivated otherwise.
	/// </summary>
	public GameObject hand;
	
	public UILabel scriptTxt;
	/// <summary>
	/// Highlight frame. Steps enable it and set its width, height and position, for example 288 by
	/// 144 at (-245, 253) in step 2 of tuto_adv_1.
	/// </summary>
	public UISprite targetBox;

	/// <summary>
	/// Background collider. Its UIButtonMessage functionName decides whether a touch goes to
	/// handClick (advance a step) or to screenTouch (end the sequence). While it is disabled, the
	/// background cannot trigger either.
	/// </summary>
	public BoxCollider bgColl;

	/// <summary>
	/// Sequence currently running, set by each sequence's first step: 1 to 4 for tuto_adv_1 to
	/// tuto_adv_4, then 5 boom, 6 ice, 7 random, 8 time, 9 skull, 10 chain. It is never reset, so
	/// it keeps the last value after a sequence ends.
	/// </summary>
	private int tutoNum;
	/// <summary>
	/// Index of the next step to run, not the step on screen. Each step sets it to its successor,
	/// and handClick branches on that value to schedule it. Resetting it to 0 makes the next tuto_*
	/// call start at step 0.
	/// </summary>
	private int touchNum;

	/// <summary>
	/// Illustration sprite. hide always deactivates it. The ice, random, skull and chain sequences
	/// set its spriteName before showing it; boom shows whatever sprite it already has.
	/// </summary>
	public GameObject tutoImg;

	/// <summary>
	/// Far below the visible area, so parking the panel here hides it without deactivating
	/// anything.
	/// </summary>
	Vector3 hidePos = new Vector3(0, -2000, 0);

	////////////////////////////////////////////
	/// 메소드
	////////////////////////////////////////////
	// Use this for initialization
	void Start()
	{
		// The panel starts offscreen with the illustration off, and a tuto_* call must move it
		// back to the origin.
		hide();
	}

	/// <summary>
	/// Hides by moving rather than deactivating. Every step that shows text moves the panel back to
	/// (0, 0, 0).
	/// </summary>
	public void hide()
	{
		tutoImg.SetActive(false);
		transform.localPosition = hidePos;
	}

	/// <summary>
	/// The last steps of tuto_adv_1 and tuto_adv_time name this method as the background's target.
	/// It hides the panel and resets touchNum so the next sequence starts at step 0, then reports
	/// completion through touch after 0.3 seconds.
	/// </summary>
	void screenTouch()
	{
		hide();
		touchNum = 0;
		Invoke("touch", 0.3f);
	}

	/// <summary>
	/// Single exit point of every sequence: screenTouch invokes it by name, and the final steps
	/// call it directly.
	/// </summary>
	void touch()
	{
		manager.tutoTouch();
	}

	/// <summary>
	/// Builds one sample cube at grid cell (x, y) under cubePanel. X grows rightward and y grows
	/// upward. type is passed to CubeScript.set and count to setNumTxt.
	/// </summary>
	void makeCube(int x, int y, int type, int count)
	{
		// Worked example: with G.rows 8 and G.r 80, sx_t = 8*80/2 - 80/2 = 280. Column x 0 then
		// lands at -280 and x 7 at -280 + 560 = 280, symmetric about 0.
		float sx_t = G.rows*G.r/2f - G.r/2f;
		// Row 0 position. With G.cols 10 and G.g 80, sy_t = -160 - 400 + 40 = -520, and each y
		// then adds y*G.r.
		float sy_t = -160-(G.cols*G.g/2f) + G.g/2f;	

		// AddChild parents the instance to cubePanel. The localPosition set next is therefore
		// relative to that panel, and the destroy loops in later steps find the cube.
		GameObject cube_t = NGUITools.AddChild(cubePanel.gameObject, cubePrefab);
		cube_t.transform.localPosition = new Vector3(-sx_t + x*G.r, sy_t + y*G.r, 0);
		cube_t.GetComponent<CubeScript>().set(type);
		cube_t.GetComponent<CubeScript>().setNumTxt(count);
	}

	#region advance
	/// <summary>
	/// Single intro screen that shows the panel and the start button and hides the hand and
	/// highlight. It leaves tutoNum, touchNum and bgColl untouched, so the next touch follows
	/// whatever functionName and counters were left before.
	/// </summary>
	void tuto_timeAttack()
	{
		transform.localPosition = new Vector3(0, 0, 0);
		touchToStartBtn.SetActive(true);
		scriptTxt.text = "주어진 시간동안 점수를 획득하여 \n랭킹 1위에 도전해보세요.";

		//animation이 켜짐.
		scriptBox.animation.Play("ItemScriptAnim");


		hand.SetActive(false);

		targetBox.enabled = false;
	}

	/// <summary>
	/// Six-step basic tutorial (touchNum 0 to 5). Steps 0, 1 and 3 lay out cubes, point the hand at
	/// them and keep bgColl off. Steps 2, 4 and 5 move the highlight box and wait for a background
	/// touch. Step 5 switches the background to screenTouch so the next touch ends the sequence.
	/// </summary>
	void tuto_adv_1()
	{
		// Step 0 also sets tutoNum, so it must run first; handClick relies on tutoNum for all
		// later steps.
		if(touchNum == 0)
		{
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "같은 색으로 연결된 블럭을 터치하면\n블럭이 터집니다.";
			
			// The Korean text written just above is the default; it is replaced by English when
			// the native country string does not contain KR. The same pattern repeats at every
			// text change below.
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "같은 색으로 연결된 블럭을 터치하면\n블럭이 터집니다.";	
			}
			else
			{
				scriptTxt.text =  "Tap two more blocks of the same color.";
			}

			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");

			touchToStartBtn.SetActive(false);

			// Destroy takes effect at the end of the frame. The old cubes therefore still exist
			// while the new ones are added, and no child is removed during this loop.
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}

			// Two type 3 cubes with count 0, side by side at cells (4, 8) and (5, 8).
			makeCube(4, 8, 3, 0);
			makeCube(5, 8, 3, 0);
		
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(5, 125, 0);
			
			// Moves to step 1. handClick's touchNum 1 branch notifies the manager and runs step 1
			// one second later.
			tutoNum = 1;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "블럭이 많이 연결될수록\n높은 점수를 얻게 됩니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "블럭이 많이 연결될수록\n높은 점수를 얻게 됩니다.";	
			}
			else
			{
				scriptTxt.text = "Pop the more blocks.\nYou will get the more score.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
		
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}

			// Nine type 1 cubes forming an L along column 0 and row 6. The count argument 9 equals
			// the number of cubes placed.
			makeCube(0, 6, 1, 9);
			makeCube(0, 7, 1, 9);
			makeCube(0, 8, 1, 9);
			makeCube(0, 9, 1, 9);

			makeCube(1, 6, 1, 9);
			makeCube(1, 7, 1, 9);

			makeCube(2, 6, 1, 9);
			makeCube(3, 6, 1, 9);
			makeCube(4, 6, 1, 9);
			
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(-63, -21, 0);
			
			touchNum = 2;
		}
		else if(touchNum == 2)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "주어진 목표를 모두 달성해야 합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "주어진 목표를 모두 달성해야 합니다.";	
			}
			else
			{
				scriptTxt.text =  "You must achieve your goals.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}

			// The highlight is enabled here and stays enabled through steps 4 and 5, which only
			// resize and move it.
			targetBox.enabled = true;
			targetBox.width = 288;
			targetBox.height = 144;
			targetBox.transform.localPosition = new Vector3(-245, 253, 0);
			hand.SetActive(false);

			touchNum = 3;
			bgColl.enabled = true;
			// A background touch now goes to handClick. Its touchNum 3 branch only hides and
			// schedules step 3, without notifying the manager.
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			
			touchToStartBtn.SetActive(true);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to continue.";
		}
		else if(touchNum == 3)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "노란 블럭을 10개 이상 \n연결해서 터트리세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "노란 블럭을 10개 이상 \n연결해서 터트리세요.";	
			}
			else
			{
				scriptTxt.text =  "Connect yellow block 10 more and tap.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");

			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			
			// Ten type 3 cubes with count 10, forming one orthogonally connected group across
			// columns 2 to 5. The count again equals the cubes placed.
			makeCube(2, 3, 3, 10);
			makeCube(2, 4, 3, 10);
			makeCube(2, 5, 3, 10);
			
			makeCube(3, 2, 3, 10);
			makeCube(3, 3, 3, 10);
			makeCube(3, 4, 3, 10);
			
			makeCube(4, 2, 3, 10);
			makeCube(4, 3, 3, 10);
			makeCube(4, 4, 3, 10);
			makeCube(5, 3, 3, 10);

			targetBox.enabled = true;
			targetBox.width = 160;
			targetBox.height = 100;
			targetBox.transform.localPosition = new Vector3(-306, 241, 0);
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(11, -238, 0); 
			touchNum = 4;

			// With bgColl off, the background cannot call handClick during this step.
			bgColl.enabled = false;

			touchToStartBtn.SetActive(false);
		}
		else if(touchNum == 4)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "정해진 횟수 안에 모든 목표를\n달성해야 합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "정해진 횟수 안에 모든 목표를\n달성해야 합니다.";	
			}
			else
			{
				scriptTxt.text =  "Try to achieve your goals in your turns";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");

			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			
			targetBox.width = 300;
			targetBox.height = 116;
			targetBox.transform.localPosition = new Vector3(-235, -586, 0);
			hand.SetActive(false);
			hand.transform.localPosition = new Vector3(11, -238, 0);
			touchNum = 5;

			bgColl.enabled = false;

			touchToStartBtn.SetActive(false);

			// The off/on pairs in this step net out to bgColl enabled and the button shown. A
			// background touch therefore runs handClick's touchNum 5 branch.
			bgColl.enabled = true;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			touchToStartBtn.SetActive(true);
		}
		else if(touchNum == 5)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "분홍색 블럭을 10개 이상 \n연결해서 터트리세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "분홍색 블럭을 10개 이상 \n연결해서 터트리세요.";	
			}
			else
			{
				scriptTxt.text = "Connect pink block 10 more and tap.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");

			targetBox.width = 160;
			targetBox.height = 100;
			targetBox.transform.localPosition = new Vector3(-198, 241, 0);

			hand.SetActive(false);
			hand.transform.localPosition = new Vector3(11, -238, 0); 
			touchNum = 6;
			
			bgColl.enabled = false;
			
			touchToStartBtn.SetActive(false);

			bgColl.enabled = true;
			// From here a background touch calls screenTouch instead of handClick and ends the
			// sequence. handClick has no touchNum 6 branch for tutoNum 1.
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "screenTouch";
			touchToStartBtn.SetActive(true);
		}
	}
	#endregion

	#region advance_2
	/// <summary>
	/// Five-step item tutorial (touchNum 0 to 4) for item 1. handClick reports the click after step
	/// 1 as tutoHandClickItem(1) and the click after step 2 as tutoHandClick. Step 3 grants three
	/// of item 1, and step 4 saves them and finishes.
	/// </summary>
	void tuto_adv_2()
	{
		if(touchNum == 0)
		{
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "부스터를 사용하면 목표를\n달성하는데 도움을\n받을 수 있습니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "부스터를 사용하면 목표를\n달성하는데 도움을\n받을 수 있습니다.";	
			}
			else
			{
				scriptTxt.text = "Get help by using the boosters in the game.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
		    touchToStartBtn.SetActive(true);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";

			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to continue.";

			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			
			targetBox.enabled = true;
			targetBox.width = 383;
			targetBox.height = 127;
			targetBox.transform.localPosition = new Vector3(-193, 572, 0);

			bgColl.enabled = true;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			
			hand.SetActive(false);
			
			// tutoNum is set here, so handClick's tutoNum 2 branches apply from the next touch on.
			tutoNum = 2;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "파이어 스톰을 사용해 볼까요?.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "파이어 스톰을 사용해 볼까요?.";	
			}
			else
			{
				scriptTxt.text = "Let's use the firestorm.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);

			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(-339, 600, 0);
			
			touchNum = 2;

			
		}
		else if(touchNum == 2)
		{
			targetBox.enabled = false;
			bgColl.enabled = false;
			Debug.Log("touchNum == 2");
			transform.localPosition = new Vector3(0, 0, 0);
			// Deactivated for this step and reactivated in step 3. Several other sequences' first
			// steps also set it active, but tuto_adv_1, tuto_adv_time and tuto_timeAttack do not.
			scriptBox.SetActive(false);
			touchToStartBtn.SetActive(false);
			
			// A single type 2 cube at cell (3, 7).
			makeCube(3, 7, 2, 0);
			
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(-136, 50, 0);
			
			touchNum = 3;
		}
		else if(touchNum == 3)
		{
			Debug.Log("touchNum == 3");
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "파이어스톰 3개를 선물로 드립니다.\n필요할때 사용하세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "파이어스톰 3개를 선물로 드립니다.\n필요할때 사용하세요.";	
			}
			else
			{
				scriptTxt.text = "3 firestorm for you.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");

			touchToStartBtn.SetActive(true);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
			
			hand.SetActive(false);

			bgColl.enabled = true;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			//아이템을 증정한다.
			Vars.item_1 += 3;
			
			//아이템 갯수 체크 셋한다.
			manager.panel_UI.setItemCount();

			touchNum = 4;
		}
		else if(touchNum == 4)
		{
			Debug.Log("touchNum == 4");
			// The three items from step 3 were only added to Vars in memory. This step writes them
			// to PlayerPrefs under a key named like the field.
			PlayerPrefs.SetInt("item_1", Vars.item_1);
			touchNum = 0;
			// Finishes at once. touchNum was reset first, so the next sequence starts at step 0.
			touch();
		}

		
	}
	#endregion

	#region advance_3
	/// <summary>
	/// Same shape as tuto_adv_2, for item 3. After steps 1 and 2, clicks are reported as
	/// tutoHandClickItem(3) and tutoHandClick; after step 2, handClick also calls
	/// manager.tutoChangeColor. Step 3 grants three of item 3, and step 4 saves them.
	/// </summary>
	void tuto_adv_3()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "이번엔 레인보우를 사용해 볼까요?";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "이번엔 레인보우를 사용해 볼까요?";	
			}
			else
			{
				scriptTxt.text =  "Let's use the rainbow.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			tutoNum = 3;
			
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(-223, 600, 0);
			touchNum = 1;
			
			
		}
		else if(touchNum == 1)
		{
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(false);
			touchToStartBtn.SetActive(false);
			
			makeCube(3, 4, 2, 0);
			
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(-136, -170, 0);
			
			touchNum = 2;
		}
		else if(touchNum == 2)
		{
			hand.SetActive(true);
			// Only repositions the hand and advances. The panel is not moved back to the origin,
			// so it stays at hidePos from the hide call in handClick.
			hand.transform.localPosition = new Vector3(-224, 1920, 0);
			touchNum = 3;
		}
		else if(touchNum == 3)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "레인보우 3개를 선물로 드립니다.\n필요할때 사용하세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "레인보우 3개를 선물로 드립니다.\n필요할때 사용하세요.";	
			}
			else
			{
				scriptTxt.text = "3 rainbow for you.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(true);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
			
			hand.SetActive(false);

			bgColl.enabled = true;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			//아이템을 증정한다.
			Vars.item_3 += 3;
			
			//아이템 갯수 체크 셋한다.
			manager.panel_UI.setItemCount();
			
			touchNum = 4;
		}
		else if(touchNum == 4)
		{
			// Persists the item_3 count granted in step 3, then finishes.
			PlayerPrefs.SetInt("item_3", Vars.item_3);
			touchNum = 0;
			touch();
		}

		
	}
	#endregion

	#region advance_4
	/// <summary>
	/// Four-step version (touchNum 0 to 3) for item 2. The first click is reported as
	/// tutoHandClickItem(2) and the second as tutoHandClick. Step 2 grants three of item 2, and
	/// step 3 saves them and finishes.
	/// </summary>
	void tuto_adv_4()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "마지막으로 가장 강력한 매직스타를\n사용해 볼까요?";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "마지막으로 가장 강력한 매직스타를\n사용해 볼까요?";	
			}
			else
			{
				scriptTxt.text =  "Finally, let's use the most powerful magic star.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			tutoNum = 4;
			
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(-101, 600, 0);
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			targetBox.enabled = false;
			bgColl.enabled = false;
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(false);
			touchToStartBtn.SetActive(false);
			
			makeCube(5, 5, 2, 0);
			
			hand.SetActive(true);
			hand.transform.localPosition = new Vector3(9, -97, 0);
			
			touchNum = 2;
		}
		else if(touchNum == 2)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "매직스타 3개를 선물로 드립니다.\n필요할때 사용하세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "매직스타 3개를 선물로 드립니다.\n필요할때 사용하세요.";	
			}
			else
			{
				scriptTxt.text = "3 magic star for you.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(true);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
			
			hand.SetActive(false);

			bgColl.enabled = true;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			//아이템을 증정한다.
			Vars.item_2 += 3;
			
			//아이템 갯수 체크 셋한다.
			manager.panel_UI.setItemCount();
			
			touchNum = 3;
		}
		else if(touchNum == 3)
		{
			// Saved under item_2, the same field that step 2 incremented.
			PlayerPrefs.SetInt("item_2", Vars.item_2);
			touchNum = 0;
			touch();
		}

		
		
	}
	#endregion

	#region advance_boom
	/// <summary>
	/// Two text screens over the illustration. bgColl stays off until showBtn enables it 0.5
	/// seconds after each screen appears. handClick's touchNum 1 branch leaves the panel visible,
	/// and its touchNum 2 branch hides it and finishes.
	/// </summary>
	void tuto_adv_boom()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;

			// Set while bgColl is still off. When showBtn re-enables it, the first touch goes to
			// handClick rather than to a screenTouch left by an earlier sequence.
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "폭탄 블럭이 터지기 전에 제거하세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "폭탄 블럭이 터지기 전에 제거하세요.";	
			}
			else
			{
				scriptTxt.text =  "Remove the block before the bomb explodes.";
			}

			// When showBtn fires it writes the start wording, replacing the continue wording
			// assigned just below.
			Invoke("showBtn", 0.5f);

			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to continue.";
			
			hand.SetActive(false);

			// No spriteName is set here, so the image shows whatever sprite the previous sequence
			// left on it.
			tutoImg.SetActive(true);
	
			tutoNum = 5;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;

			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "폭탄이 터지면 게임오버 됩니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "폭탄이 터지면 게임오버 됩니다.";	
			}
			else
			{
				scriptTxt.text =  "If the bomb explodes it's game over.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
			Invoke("showBtn", 0.5f);


			hand.SetActive(false);

			tutoImg.SetActive(true);	
			
			touchNum = 2;
		}
		else if(touchNum == 2)
		{
			// Resets and finishes, handing control back through touch.
			touchNum = 0;
			touch();
		}
	}
	#endregion

	#region advance_ice
	/// <summary>
	/// One screen with the tuto_ice image. showBtn enables the background after one second; the
	/// next touch hides the panel and runs step 1, which finishes.
	/// </summary>
	void tuto_adv_ice()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;

			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "얼음 블럭은 먼저 얼음을 깨야 터트릴 수 있습니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "얼음 블럭은 먼저 얼음을 깨야 터트릴 수 있습니다.";	
			}
			else
			{
				scriptTxt.text =  "Break the ice and then you can break the ice block";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
			Invoke("showBtn", 1.0f);

			
			hand.SetActive(false);
			
			tutoImg.SetActive(true);	
			tutoImg.GetComponent<UISprite>().spriteName = "tuto_ice";
			
			tutoNum = 6;
			touchNum = 1;

		}
		else if(touchNum == 1)
		{
			touchNum = 0;
			touch();
		}
	}
	#endregion

	#region advance_question
	/// <summary>
	/// One screen with the tuto_random image, following the same single-touch pattern as
	/// tuto_adv_ice under tutoNum 7.
	/// </summary>
	void tuto_adv_random()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;
			
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "물음표 블럭은 주위의 블럭을 \n터트리면 사라집니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "물음표 블럭은 주위의 블럭을 \n터트리면 사라집니다.";	
			}
			else
			{
				scriptTxt.text =  "The question block disappear when you break around the question's block.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			Invoke("showBtn", 1.0f);
			
			
			hand.SetActive(false);
			
			tutoImg.SetActive(true);	
			tutoImg.GetComponent<UISprite>().spriteName = "tuto_random";
			
			tutoNum = 7;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			touchNum = 0;
			touch();
		}
	}
	#endregion

	#region time
	/// <summary>
	/// Two screens over the highlight box. Step 1 sets touchNum to 6 and points the background at
	/// screenTouch. After showBtn re-enables the background one second later, the next touch ends
	/// the sequence.
	/// </summary>
	void tuto_adv_time()
	{
		if(touchNum == 0)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "주어진 시간 안에 모든 목표를\n달성해야 합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "주어진 시간 안에 모든 목표를\n달성해야 합니다.";	
			}
			else
			{
				scriptTxt.text =  "Try achieve all the goals for given turns.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");

			targetBox.enabled = true;
			targetBox.width = 300;
			targetBox.height = 116;
			targetBox.transform.localPosition = new Vector3(-235, -586, 0);
			hand.SetActive(false);
			
			touchToStartBtn.SetActive(false);
			
			bgColl.enabled = true;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			// handClick's touchNum 1 branch only hides this button and leaves the panel up, so
			// step 1 replaces the text in place.
			touchToStartBtn.SetActive(true);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to continue.";
			
			touchToStartBtn.SetActive(true);
			
			tutoNum = 8;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			transform.localPosition = new Vector3(0, 0, 0);
			scriptTxt.text = "목표 점수를 달성하세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "목표 점수를 달성하세요.";	
			}
			else
			{
				scriptTxt.text =  "Try to achieve target score.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			targetBox.width = 297;
			targetBox.height = 100;
			targetBox.transform.localPosition = new Vector3(-225, 241, 0);
			
			hand.SetActive(false);
			hand.transform.localPosition = new Vector3(11, -238, 0); 
			// 6 is not a step of this method, and handClick has no branch for it under tutoNum 8,
			// so screenTouch is the only exit.
			touchNum = 6;
			
			
			touchToStartBtn.SetActive(false);
			Invoke("showBtn", 1.0f);
			
			bgColl.enabled = false;
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "screenTouch";
		}
		
	}
	
	#endregion

	#region skull
	/// <summary>
	/// One screen with the tuto_skull image, following the same single-touch pattern as
	/// tuto_adv_ice under tutoNum 9.
	/// </summary>
	void tuto_adv_skull()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;
			
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "해골 블럭을 바닥까지 가지고 가세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "해골 블럭을 바닥까지 가지고 가세요.";	
			}
			else
			{
				scriptTxt.text =  "Move the skull to the bottom.";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			Invoke("showBtn", 1.0f);
			
			
			hand.SetActive(false);
			
			tutoImg.SetActive(true);	
			tutoImg.GetComponent<UISprite>().spriteName = "tuto_skull";
			
			tutoNum = 9;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			touchNum = 0;
			touch();
		}
	}
	#endregion

	#region chain
	/// <summary>
	/// Same two-screen pattern as tuto_adv_boom, under tutoNum 10 and with the tuto_chain image.
	/// </summary>
	void tuto_adv_chain()
	{
		if(touchNum == 0)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;
			
			bgColl.gameObject.GetComponent<UIButtonMessage>().functionName = "handClick";
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "쇠사슬에 묶인 블럭은 서로 연결되지 않아요.";

			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "쇠사슬에 묶인 블럭은 서로 연결되지 않아요.";	
			}
			else
			{
				scriptTxt.text =  "Blocks tied in chains is disconnected each other.";
			}

			Invoke("showBtn", 0.5f);
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 계속됩니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to continue.";
			
			
			hand.SetActive(false);
			
			tutoImg.SetActive(true);	
			tutoImg.GetComponent<UISprite>().spriteName = "tuto_chain";
			
			tutoNum = 10;
			touchNum = 1;
		}
		else if(touchNum == 1)
		{
			foreach(Transform cube_t in cubePanel.transform)
			{
				Destroy(cube_t.gameObject);
			}
			targetBox.enabled = false;
			bgColl.enabled = false;
			
			transform.localPosition = new Vector3(0, 0, 0);
			scriptBox.SetActive(true);
			scriptTxt.text = "쇠사슬 칸을 피해서 목표를 달성하세요.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
			{
				scriptTxt.text =  "쇠사슬 칸을 피해서 목표를 달성하세요.";	
			}
			else
			{
				scriptTxt.text =  "Avoid the chains and achieve your goals. ";
			}
			
			//animation이 켜짐.
			scriptBox.animation.Play("ItemScriptAnim");
			
			touchToStartBtn.SetActive(false);
			touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
			
			if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
			Invoke("showBtn", 0.5f);
			
			
			hand.SetActive(false);
			
			tutoImg.SetActive(true);	
			
			touchNum = 2;
		}
		else if(touchNum == 2)
		{
			touchNum = 0;
			touch();
		}
	}
	#endregion

	/// <summary>
	/// Scheduled by the illustration and time sequences so the background accepts a touch only
	/// after the delay. It always writes the start wording, chosen by country.
	/// </summary>
	void showBtn()
	{
		bgColl.enabled = true;
		touchToStartBtn.SetActive(true);
		touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";
		if(Singleton<NativeManager>.Instance.country.Contains("KR") == true)
				touchToStartBtn.GetComponent<UILabel>().text = "화면을 터치하면 시작합니다.";	
			else
				touchToStartBtn.GetComponent<UILabel>().text = "Touch the screen to start.";
	}

	/// <summary>
	/// Branches on tutoNum, then on touchNum (the next step); usually hides the panel, sometimes
	/// reports the click to the GameManager, and schedules the step by name. It never changes the
	/// counters itself, so two calls within one delay schedule the same step twice. Combinations
	/// without a branch do nothing.
	/// </summary>
	void handClick()
	{

		if(tutoNum == 1)
		{
			if(touchNum == 1)
			{
				hide();
				manager.tutoHandClick();
				Invoke("tuto_adv_1", 1);
			}
			else if(touchNum == 2)
			{
				hide();
				manager.tutoHandClick();
				Invoke("tuto_adv_1", 1.5f);
			}
			else if(touchNum == 3)
			{
				// Steps reached from continue screens skip the manager notification, unlike the
				// touchNum 1, 2 and 4 branches.
				hide();
				Invoke("tuto_adv_1", 0.5f);
			}
			else if(touchNum == 4)
			{
				hide();
				manager.tutoHandClick();
				Invoke("tuto_adv_1", 1);
			}
			else if(touchNum == 5)
			{
				hide();
				Invoke("tuto_adv_1", 0.5f);
			}
		}

		if(tutoNum == 2)
		{
			if(touchNum == 1)
			{
				hide();
				Invoke("tuto_adv_2", 0.3f);
			}
			else if(touchNum == 2)
			{
				hide();
				manager.tutoHandClickItem(1);
				Invoke("tuto_adv_2", 1);
			}
			else if(touchNum == 3)
			{
				hide();
				manager.tutoHandClick();
				Invoke("tuto_adv_2", 1);
			}
			else if(touchNum == 4)
			{
				hide();
				Invoke("tuto_adv_2", 0.5f);
			}
			
		}

		if(tutoNum == 3)
		{
			if(touchNum == 1)
			{
				hide();
				manager.tutoHandClickItem(3);
				Invoke("tuto_adv_3", 1);
			}
			else if(touchNum == 2)
			{
				hide();
				manager.tutoHandClick();
				Invoke("tuto_adv_3", 0.5f);
			}
			else if(touchNum == 3)
			{
				hide();
				manager.tutoChangeColor();
				hand.transform.localPosition = new Vector3(-224, 0, 0);
				Invoke("tuto_adv_3", 1.5f);
			}
			else if(touchNum == 4)
			{
				hide();
				Invoke("tuto_adv_3", 0.5f);
			}

		}

		if(tutoNum == 4)
		{
			if(touchNum == 1)
			{
				hide();
				manager.tutoHandClickItem(2);
				Invoke("tuto_adv_4", 1);
			}
			else if(touchNum == 2)
			{
				hide();
				manager.tutoHandClick();
				Invoke("tuto_adv_4", 2.5f);
			}
			else if(touchNum == 3)
			{
				hide();
				Invoke("tuto_adv_4", 1);
			}
			else if(touchNum == 4)
			{
				hide();
				Invoke("tuto_adv_4", 0.5f);
			}			
		}

		if(tutoNum == 5)
		{
			if(touchNum == 1)
			{
				// No hide here, so the panel and illustration stay up. Turning off bgColl and the
				// button blocks a second touch until step 1 runs a second later.
				bgColl.enabled = false;
				touchToStartBtn.SetActive(false);
				Invoke("tuto_adv_boom", 1);
			}
			else if(touchNum == 2)
			{
				hide();
				Invoke("tuto_adv_boom", 0.5f);
			}
		}

		if(tutoNum == 6)
		{
			if(touchNum == 1)
			{
				hide();
				Invoke("tuto_adv_ice", 0.5f);
			}

		}

		if(tutoNum == 7)
		{
			if(touchNum == 1)
			{
				hide();
				Invoke("tuto_adv_random", 0.5f);
			}
			
		}

		if(tutoNum == 8)
		{
			if(touchNum == 1)
			{
				// Only the button is hidden. The panel stays shown, and bgColl stays enabled until
				// step 1 disables it.
				touchToStartBtn.SetActive(false);
				Invoke("tuto_adv_time", 0.5f);
			}
		}

		if(tutoNum == 9)
		{
			if(touchNum == 1)
			{
				hide();
				Invoke("tuto_adv_skull", 0.5f);
			}
			
		}

		if(tutoNum == 10)
		{
			if(touchNum == 1)
			{
				bgColl.enabled = false;
				touchToStartBtn.SetActive(false);
				Invoke("tuto_adv_chain", 1);
			}
			else if(touchNum == 2)
			{
				hide();
				Invoke("tuto_adv_chain", 0.5f);
			}
		}
	}
}
