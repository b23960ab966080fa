/*
 * Runs a prize wheel panel: it slides on screen, a first press of the start button sets the wheel
 * spinning with a per-frame step that ramps up, and a second press makes the step decay until the
 * wheel stops. Update rotates the wheel in both phases, driven by the isStart and isStop flags.
 * When the step drops below zero, Update maps the final angle to one of eight 45-degree sectors.
 * spinEnd then grants the matching hearts, gold or items and shows the result. Vars.state tracks
 * the phase: MENU when hidden, MENU_ROULLET_START while spinning, and MENU_ROULLET at the result.
 */
using System;
using System.Xml.Schema;
using LitJson;
using UnityEngine;



public class Panel_roullet : MonoBehaviour
{
	public MenuManager manager;

	public GameObject roulletObj;
	public GameObject startBtn;
	public GameObject exitBtn;

	public GameObject resultPanel;


	public UILabel startTxt;
	public UILabel getItemTxt;

	public UISprite panel;
	public UISprite getItemImg;


	bool isStart = false;
	bool isStop = false;


	/// <summary>
	/// Degrees turned since the last slot tick; spinning counts it up past 120 and stopping counts
	/// it down below 0, so a tick plays about every 120 degrees of rotation.
	/// </summary>
	float sndTime = 0.0f;
		
	/// <summary>
	/// Off-screen position the panel moves to when hidden.
	/// </summary>
	Vector3 hidePos = new Vector3 (-2000, 0, 0);
	/// <summary>
	/// Degrees the wheel turns per frame; Update ramps it up while spinning and down while
	/// stopping.
	/// </summary>
	float vec = 2.0f;
	

	void Start ()
	{
		hide ();
	}
	
	
	void show ()
	{
		transform.localPosition = Vector3.zero;
		roulletObj.animation.Play ("Roullet_in");

		// The start button appears only after one second, once the intro animation has had time to
		// play.
		Invoke ("startBtnShow", 1.0f);
	}
	
	
	void startBtnShow()
	{
		startBtn.SetActive (true);

		// Country codes containing KR get the Korean label; all others get the English one.
		if(Singleton<NativeManager>.Instance.country.Contains("KR"))
		{
			startTxt.text = "돌리기";
		}

		else
		{
			startTxt.text = "SPIN";
		}
	}
	
	
	void hideClick ()
	{
		Singleton<AudioManager>.Instance.Play (Vars.soundSource.getSnd ("snd_btn"),0.5F);
		Invoke ("hide", 0.2f);
	}
	
	
	public void hide ()
	{
		// Cancels any pending Invoke on this component, such as a delayed button or background
		// change, so it cannot fire after the panel is hidden.
		CancelInvoke ();
		
		resultPanel.SetActive (false);
		startBtn.SetActive (false);
		roulletObj.transform.localPosition = new Vector3 (0, 900, 0);

		Vars.state = Vars.STATE.MENU;

		transform.localPosition = hidePos;
	}
	
	
	void startSpin ()
	{
		Singleton<AudioManager>.Instance.Play (Vars.soundSource.getSnd ("snd_btn"),0.5F);

		Vars.state = Vars.STATE.MENU_ROULLET_START;

		// The same button both starts and stops: with isStart set, this press switches to the
		// slowing phase instead.
		if (isStart == true)
		{
			startBtn.SetActive (false);
			exitBtn.SetActive (false);

			isStart = false;
			isStop = true;
			
			Invoke ("changeBg2", 1.0f);
		}

		else
		{
			// Resets the wheel to 0 degrees so each spin starts from the same angle, with an
			// initial step of 3 degrees per frame.
			panel.transform.localEulerAngles = new Vector3 (0.0f,0.0f,0.0f);
		
			vec = 3.0f;
			isStart = true;
			
			startBtn.SetActive (false);
			exitBtn.SetActive (false);
		
			Invoke ("changeBg", 2.5f);
			// The button returns after 1.5 seconds with a stop label, so the wheel always spins at
			// least that long.
			Invoke ("changeBtn", 1.5f);

			// Records today's date as yyyy/MM/dd in both Vars and PlayerPrefs when a spin starts.
			Vars.date = System.DateTime.Now.ToString("yyyy/MM/dd");
			PlayerPrefs.SetString("date", Vars.date);
		}
	}
	
	
	void changeBtn ()
	{
		startBtn.SetActive (true);
		
		if(Singleton<NativeManager>.Instance.country.Contains("KR"))
		{
			startTxt.text = "멈추기";
		}

		else
		{
			startTxt.text = "STOP";
		}
		
	}
	
	void changeBg ()
	{
		panel.spriteName = "roulette_3";
	}
	
	
	void changeBg2 ()
	{
		panel.spriteName = "roulette_2";
	}
	
	
	void Update ()
	{
		if (isStart == true)
		{
		
			// Adds 0.233 per frame while below 25, so from 3 it takes 95 frames and settles at
			// about 25.135 degrees per frame.
			if(vec < 25.0f)
			{
				vec += 0.233f;
			}
		
			panel.transform.localEulerAngles -= new Vector3 (0.0f, 0.0f, vec);
			sndTime += vec;
	
			if(sndTime > 120.0f)
			{
				sndTime = 0.0f;
	
				Singleton<AudioManager>.Instance.Play (Vars.soundSource.getSnd ("snd_slot"), 0.5F);
			}		

		}
		
		if(isStop == true)
		{

			if(vec > 0.0f)
			{
				sndTime -= vec;
		
				if(sndTime < 0.0f)
				{
					sndTime = 120.0f;

					Singleton<AudioManager>.Instance.Play (Vars.soundSource.getSnd ("snd_slot"), 0.5F);
				}

				// At 0.193 less per frame, a full-speed step of about 25.135 needs 131 frames to
				// go below zero; that last frame turns by the small negative step.
				vec -= 0.193f;

				panel.transform.localEulerAngles -= new Vector3 (0.0f, 0.0f, vec);
			}
		
			// The result is taken only once the step is strictly negative.
			if(vec < 0.0f)
			{
				isStart = false;
				isStop = false;

				// Unity reports z in 0 to 360, split here into eight 45-degree sectors numbered 1
				// to 8; for example, 100 degrees gives sector 3, three gold. A value in none of
				// the ranges leaves checkNum at 0, which matches no case in spinEnd, so no prize
				// is granted.
				float zNum = panel.transform.localEulerAngles.z;		      
				int checkNum = 0;

				if(zNum >= 0 && zNum < 45)
				{
					checkNum = 1;
				}

				else if(zNum >= 45 && zNum < 90)
				{
					checkNum = 2;
				}

				else if(zNum >= 90 && zNum < 135)
				{
					checkNum = 3;
				}

				else if(zNum >= 135 && zNum < 180)
				{
					checkNum = 4;
				}

				else if(zNum >= 180 && zNum < 225)
				{
					checkNum = 5;
				}
		
				else if(zNum >= 225 && zNum < 270)
				{
					checkNum = 6;
				}
		
				else if(zNum >= 270 && zNum < 315)
				{
					checkNum = 7;
				}

				else if(zNum >= 315 && zNum < 360)
				{
					checkNum = 8;
				}
		
			
				spinEnd (checkNum);
			}
		}
	}
	
	
	/// <summary>
	/// Shows the result for the sector number and grants its prize: sectors 1 and 4 give a heart, 3
	/// and 8 give gold, and the others give items.
	/// </summary>
	void spinEnd (int checkNum)
	{
		Debug.Log ("SPIN END!!");
		Debug.Log ("checkNum : " + checkNum);
		
		exitBtn.SetActive (true);
		
		Vars.state = Vars.STATE.MENU_ROULLET;
		Vars.newLogin = false;
		resultPanel.SetActive (true);



		switch (checkNum)
		{
			case 1:
				getItemTxt.text = "하트를 1개 획득하였습니다.";
			
				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "하트를 1개 획득하였습니다.";
				}

				else
				{
					getItemTxt.text = "You have a heart.";
				}


				getItemImg.spriteName = "icon_heart_big";
				getItemImg.MakePixelPerfect ();

				// Hearts and gold go through LoadVars, followed by the matching MenuManager check
				// call.
				Singleton<LoadVars>.Instance.addHeart ();
				manager.checkHeart ();
			
				break;
		
			case 2:
				getItemTxt.text = "파이어스톰, 레인보우, 매직스타 아이템을 1개씩 획득하였습니다.";

				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "파이어스톰, 레인보우, 매직스타 아이템을 1개씩 획득하였습니다.";
				}

				else
				{
					getItemTxt.text = "You have firestorm, rainbow, magicstar.";
				}

				getItemImg.spriteName = "icon_jackpot_big";
				getItemImg.MakePixelPerfect ();

				// Each item count is incremented in Vars and written straight to PlayerPrefs under
				// the same key.
				Vars.item_1 ++;
				PlayerPrefs.SetInt("item_1", Vars.item_1);

				Vars.item_2 ++;
				PlayerPrefs.SetInt("item_2", Vars.item_2);

				Vars.item_3 ++;
				PlayerPrefs.SetInt("item_3", Vars.item_3);
			
				break;
		
			case 3:
				getItemTxt.text = "골드를 3개 획득하였습니다.";

				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "골드를 3개 획득하였습니다.";
				}

				else
				{
					getItemTxt.text = "You have 3 golds.";
				}

				getItemImg.spriteName = "icon_gold_big";
				getItemImg.MakePixelPerfect ();

				Singleton<LoadVars>.Instance.addGold (3);
				manager.checkGold ();
			
				break;
		
			case 4:
				getItemTxt.text = "하트를 1개 획득하였습니다.";
			
				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "하트를 1개 획득하였습니다.";
				}

				else
				{
					getItemTxt.text = "You have a heart.";
				}

				getItemImg.spriteName = "icon_heart_big";
				getItemImg.MakePixelPerfect ();

				Singleton<LoadVars>.Instance.addHeart ();
				manager.checkHeart ();
			
				break;
		
			case 5:
				getItemTxt.text = "레인보우 아이템을 1개 획득하였습니다.";

				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "레인보우 아이템을 1개 획득하였습니다.";
				}

				else
				{
					getItemTxt.text = "You have a rainbow.";
				}


				getItemImg.spriteName = "item_2_big";
				getItemImg.MakePixelPerfect ();

				Vars.item_3 ++;
				PlayerPrefs.SetInt("item_3", Vars.item_3);
			
				break;
		
			case 6:
				getItemTxt.text = "파이어스톰 아이템을 1개 획득하였습니다.";

				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "파이어스톰 아이템을 1개 획득하였습니다.";
				}
			
				else
				{
					getItemTxt.text = "You have a firestorm.";
				}

				
				getItemImg.spriteName = "item_1_big";
				getItemImg.MakePixelPerfect ();

				Vars.item_1 ++;
				PlayerPrefs.SetInt("item_1", Vars.item_1);
			
				break;
		
			case 7:
				getItemTxt.text = "매직스타 아이템을 1개 획득하였습니다.";

				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "매직스타 아이템을 1개 획득하였습니다.";
				}
			
				else
				{
					getItemTxt.text = "You have a magicstar.";
				}

				getItemImg.spriteName = "item_3_big";
				getItemImg.MakePixelPerfect ();


				Vars.item_2 ++;
				PlayerPrefs.SetInt("item_2", Vars.item_2);
			
				break;
		
			case 8:
				getItemTxt.text = "골드를 1개 획득하였습니다.";

				if(Singleton<NativeManager>.Instance.country.Contains("KR"))
				{
					getItemTxt.text = "골드를 1개 획득하였습니다.";
				}
			
				else
				{
					getItemTxt.text = "You have a gold.";
				}

				getItemImg.spriteName = "icon_gold_big";
				getItemImg.MakePixelPerfect ();

				Singleton<LoadVars>.Instance.addGold (1);
				manager.checkGold ();
			
				break;
		}


		// After the case picks the sprite, the image is set to double scale, then the pickup
		// animation and sound play for every result.
		getItemImg.transform.localScale = new Vector3 (2.0f, 2.0f, 1.0f);
		getItemImg.animation.Play ("RoulletGetItemAnim");
	
		Singleton<AudioManager>.Instance.Play (Vars.soundSource.getSnd ("snd_itembuy"), 0.5F);
	}
}
