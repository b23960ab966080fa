/*
 * Cycles the sprite through eff_item_1_1 to eff_item_1_5, 0.1 seconds apart, then destroys its
 * game object.
 */
using UnityEngine;

public class ChangeEffect : MonoBehaviour {

	public UISprite effect;
	int imgNum = 1;

	void Start () {
		effect.spriteName = "eff_item_1_"+imgNum;
		Invoke ("next",0.1f);
	}

	void next(){
		imgNum++;

		if(imgNum == 6){
			Destroy(gameObject);
		}else{
			effect.spriteName = "eff_item_1_"+imgNum;
			Invoke ("next",0.1f);
		}
	}
}
