/*
 * Moves a hammer sprite from pos plus (200,400) to pos plus (20,50) over 0.3 seconds. It then
 * replaces it with an impact sprite cycling eff_item_2_1 to eff_item_2_5, 0.1 seconds apart,
 * before destroying itself.
 */
using UnityEngine;

public class hammerEffect : MonoBehaviour {


	public UISprite img,effect;
	int imgNum = 1;
	
	void setPos(Vector3 pos){
		effect.enabled = false;
		TweenPosition tp = gameObject.AddComponent<TweenPosition>();
		tp.from = pos+new Vector3(200f,400f,0f);
		tp.to = pos+new Vector3(20f,50f,0f);
		tp.duration = 0.3f;
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "bomb";
		tp.enabled = true;
		
	}
	
	void bomb(){
		Debug.Log("bomb");
		img.enabled = false;
		effect.enabled = true;
		effect.spriteName = "eff_item_2_"+imgNum;
		Invoke ("next",0.1f);
	}
	
	void next(){
		imgNum++;
		
		if(imgNum == 6){
			Destroy(gameObject);
		}else{
			effect.spriteName = "eff_item_2_"+imgNum;
			Invoke ("next",0.1f);
		}
	}
}
