/*
 * Shows the given combo sprite tilted -15 to 14 degrees, plays its animation, then removes it
 * after 1.5 seconds.
 */
using UnityEngine;

public class ComboEffect : MonoBehaviour {

	public UISprite img;

	void init(int num){
		img.spriteName = "combo_"+num;
		img.MakePixelPerfect();
		int rot = Random.Range(0,30);
		transform.localEulerAngles = new Vector3(0f,0f,-15+rot);

		animation.Play("comboEffect");
		
		Invoke("remove",1.5f);
	}

	void remove(){
		Destroy(gameObject);
	}
}
