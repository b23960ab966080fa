/*
 * Shows imgs 0 to 7 in turn, 0.1 seconds apart, then destroys its game object.
 */
using UnityEngine;

public class BombScript : MonoBehaviour {

	public Texture[] imgs;
	public UITexture img;
	int imgNum;

	void Start () {
		motion();
	}

	void motion(){
		if(imgNum == 8){
			Destroy(gameObject);
		}else{
			img.mainTexture = imgs[imgNum];
			imgNum++;
			Invoke ("motion",0.1f);
		}
	}
}
