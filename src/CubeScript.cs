/*
 * Handles one cell of a color-matching board. set(idx) rebuilds it as a plain numbered tile and
 * clears every flag. Then setIce, setRandom, setBomb and setSkull add a special state, mostly
 * through the shared ice sprite used as an overlay. Break effects step through five frames with
 * repeated Invoke calls. setNumTxt calls CancelInvoke, which cuts those effects short. A bomb
 * counts down on each checkBoom call, then pauses the game and hands the cell to the GameManager
 * object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CubeScript : MonoBehaviour {

	public UISprite img;
	
	public UISprite ice;
	public UISprite ice_bg;
	
	public UISprite face;
	
	public UISprite back;

	public UISprite bg;
	public UISprite bg2;

	public GameObject bg_white;
	
	public UILabel txt;

	public UILabel bombCount;

	public int num;
	public int x;
	public int y;
	
	public bool isIce;
	public bool isRandom;
	
	public bool isBoom;

	public bool isSkull;

	/// <summary>
	/// Bomb countdown: setBomb resets it to 9, and checkBoom lowers it by one per call.
	/// </summary>
	private int boom = 9;
	
	/// <summary>
	/// Current frame numbers for iceMotion and randomMotion; each run starts at 1 and stops after
	/// frame 5.
	/// </summary>
	private int iceImgNum = 1;
	private int randomImgNum = 1;
	
	void Start () {

		// This only ever shrinks the cell: a screenWid below 1 scales it evenly in x and y.
		if(Vars.screenWid < 1){
			gameObject.transform.localScale = 
					new Vector3(Vars.screenWid, Vars.screenWid, 1);
		}
	}


	/// <summary>
	/// Clears every overlay and flag, so any earlier ice, bomb, skull or random state is gone. idx
	/// should lie within 1 to Vars.color.Length, because bg takes its color from entry num-1.
	/// </summary>
	public void set(int idx)
	{
		ice_bg.enabled = false;
		txt.text = idx.ToString();
		txt.enabled = false;
		txt.alpha = 0;

		bombCount.alpha = 0;
		num = idx;
		img.spriteName = "bricks_"+num;
		img.enabled = true;


		if(num == 0)
			img.spriteName = "btn_in";

		ice.enabled = false;
		isIce = false;
		isBoom = false;
		isSkull = false;
		isRandom = false;
		// Stopping the ice animation here halts any HurryAnim left over from a bomb.
		ice.animation.Stop();

		ice.alpha = 1;

		face.spriteName = "face_2";
		bg.color = Vars.color[num-1];
		bg.enabled = true;
		bg.alpha = 0.5f;
		bg2.enabled = false;

		ice.color = Color.white;
	}


	public void setDinamate()
	{
		ice.enabled = true;
		ice.spriteName = "booom";
		ice.transform.localScale = new Vector3(1, 1, 1);
		ice.MakePixelPerfect();	
		ice.alpha = 1;
	}

	public void setChage(int idx)
	{		
		StartCoroutine(change(idx));
	}

	/// <summary>
	/// The flags clear at once, but the visuals change only after 0.15 seconds, so the "change"
	/// clip plays first.
	/// </summary>
	IEnumerator change(int idx)
	{
		animation.Play("change");
	
		isIce = false;
		isRandom = false;

		yield return new WaitForSeconds(0.15f);
		set(idx);
	}

	public void setNumTxt(int _num){


		// Cancels any pending iceMotion or randomMotion on this cell, so calling this in the
		// middle of an effect freezes it on its current frame.
		CancelInvoke();

		// Returns before num is used, since setRandom and setSkull set num to 9 and 10, past the
		// end of the color array.
		if(isRandom || isSkull)
		{
			bg2.enabled = true;
			txt.enabled = false;
			txt.alpha = 0;
			return;
		}

		// Counts of 8 or more show the number; for example, 9 shows "9" tinted with the tile's
		// color. Smaller counts hide the text.
		if(_num < 8)
		{
			txt.enabled = false;
			txt.alpha = 0;
			bg.alpha = 0.5f;
			bg2.enabled = false;
		}
		else
		{
			txt.enabled = true;
			txt.alpha = 0.7f;
			txt.text = _num.ToString();
			txt.color = Vars.color[num-1];
		}
	}

	public void setBlingAnim( float t)
	{
		bg2.enabled = true;
	}

	void bling()
	{
		animation.Play("Bling");
	}

	public void pop()
	{
		face.spriteName = "face_1";
	}

	public void setIce()
	{
		isIce = true;
		ice.spriteName = "brick_Ice";
		ice.MakePixelPerfect();
		ice.enabled = true;
		ice.alpha = 0.75f;
	}

	public void setRandom()
	{
		num = 9;
		isRandom = true;
		img.spriteName = "bricks_random";
		ice.enabled = false;
		bg.color = new Color(192/255f, 192/255f, 192/255f);
	}

	public void setBomb()
	{
		boom = 9;
		img.spriteName = "monBg_" + num;
		img.enabled = false;
		ice.spriteName = "bomb";
		ice.MakePixelPerfect();
		ice_bg.enabled = true;
		ice_bg.color = Vars.color[num-1];
		ice.enabled = true;
		bombCount.text = boom.ToString();
		bombCount.alpha = 1;
		isBoom = true;
	}

	/// <summary>
	/// After setBomb, the seventh call brings the counter to 2 and starts the hurry animation. The
	/// tenth call brings it to -1, which pauses the game and sends "boom" with this cell to the
	/// object named GameManager.
	/// </summary>
	public void checkBoom()
	{
		boom--;
		bombCount.text = boom.ToString();
		if(boom == 2)
			ice.animation.Play("HurryAnim");

		if(boom < 0)
		{
			bombCount.alpha = 0;
			Vars.pause = true;
			ice.animation.Stop();
			ice.alpha = 1;	
			ice.enabled = false;
			GameObject.Find("GameManager").SendMessage("boom", this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void setSkull()
	{
		isSkull = true;
		num = 10;
		img.enabled = false;
		ice.spriteName = "skull";
		ice.MakePixelPerfect();
		ice.enabled = true;
		bg.enabled = false;

	}

	public void removeRandom()
	{
		isRandom = false;
		// Integer Range excludes its upper bound, so this returns 1 through G.maxColor.
		int idx = UnityEngine.Random.Range(1, G.maxColor+1);
		set(idx);
		// set hid the overlay, so it is shown again here for the random effect frames.
		ice.enabled = true;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_random"), 0.7f);

		randomImgNum = 1;
		randomMotion();
	}

	public void iceBreak()
	{
		isIce = false;
		ice.enabled = true;
				
		iceImgNum = 1;
		iceMotion();
	}

	/// <summary>
	/// Steps frames Effect_Ice_1 to 5 every 0.1 seconds, then hides the ice sprite.
	/// </summary>
	void iceMotion()
	{
		ice.spriteName = "Effect_Ice_" + iceImgNum;
		ice.transform.localScale = new Vector3(2, 2, 1);

		iceImgNum ++;

		if(iceImgNum == 6)
		{
			ice.enabled = false;
		}
		else
		{
			Invoke("iceMotion", 0.1f);
		}


	}

	void randomMotion()
	{
		// The size is set before MakePixelPerfect on every frame.
		ice.width = 90;
		ice.height = 90;
		ice.spriteName = "eff_item_3_" + randomImgNum;
		ice.MakePixelPerfect();
		randomImgNum ++;
		
		if(randomImgNum == 6)
		{
			ice.enabled = false;
		}
		else
		{
			Invoke("randomMotion", 0.1f);
		}
		
		
	}

	public void reset()
	{
		// Moved to x 600 and renamed, so lookups by a CUBE coordinate name no longer find it.
		gameObject.name = "CUBE_NULL";	
		transform.localPosition = new Vector3(600, 0, 0);
	}

	public void setNum(int _x, int _y)
	{
		x = _x;
		y = _y;
		
		// For x 3 and y 4 the name becomes "CUBE34".
		gameObject.name = "CUBE" + x + y;
		
	}
	
	public void noMatch()
	{
		animation.Play("noMatch");

	}

	public void bounce()
	{
		animation.Play("bounce");

	}

	public void hide()
	{
		ice_bg.enabled = false;
		txt.enabled = false;
		img.enabled = false;
		ice.enabled = false;
		bg.enabled = false;
		bg2.enabled = false;
	}

	public void show()
	{
		// A skull keeps img and bg hidden, as setSkull left them.
		if(isSkull) return;

		img.enabled = true;
		bg.enabled = true;
	}
}
