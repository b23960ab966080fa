/*
 * Flies a meteor along a random Bezier curve to a target, then plays its impact. setPos starts the
 * flight and Update follows it. The pong frames and the explosion frames both call into the cube
 * given to setCube, so setCube must run first.
 */
using UnityEngine;

public class MeteoEffect : MonoBehaviour {

	public UITexture effect;
	public Texture[] effImgs;

	CubeScript cube;
	public GameObject fire;

	public Bezier myBezier;
	float t;
	bool start;
	public float addTime = 0.02f;
	public float lifeTime = 1f;
	Vector3 targetPos = new Vector3(0,0,0);
	int imgNum;

	public UISprite pong;
	int pongNum;

	void Update () {
		// t rises by addTime per frame, not per second; with the defaults it passes lifeTime after
		// about 50 frames.
		if(!start)return;
		transform.localPosition = myBezier.GetPointAtTime( t );
		t += addTime;
		if( t > lifeTime )
			moveEnd();
	}

	public void setTarget(int x,int y){
		targetPos = new Vector3(x,y,0);
	}

	void attack(){
		start = true;
		// Builds the curve from the start position, a random offset within 500 units, a zero
		// vector and the target.
		myBezier = new Bezier( transform.localPosition,
		                      Random.insideUnitSphere*500f,
		                      Random.insideUnitSphere*0,
		                      targetPos );
	}

	void moveEnd(){
		start = false;
		fire.SetActive(false);
		Invoke("bomb",0.1f);
	}

	void setCube(CubeScript c){
		cube = c;
	}

	void setPos(Vector3 pos){
		targetPos = pos;
		effect.enabled = false;
		pong.enabled = false;
		transform.localPosition = new Vector3(-241f,-590f,0f);
		attack();
		
	}

	void bomb(){
		effect.mainTexture = effImgs[imgNum];
		pong.enabled = true;
		pongAnim();
	}

	void pongAnim(){
		pongNum++;

		if(pongNum == 3){
			cube.setDinamate();
		}

		if(pongNum == 6){
			pong.enabled = false;
		}else{
			pong.spriteName = "eff_item_2_"+pongNum;
			Invoke("pongAnim",0.05f);
		}
	}

	void pop(){
		effect.enabled = true;

		next();
	}

	void next(){
		imgNum++;

		if(imgNum == 3){
			GameObject.Find("GameManager").SendMessage("meteoBomb",cube,SendMessageOptions.DontRequireReceiver);
		}

		if(imgNum == 8){
			Destroy(gameObject);
		}else{
			effect.mainTexture = effImgs[imgNum];
			Invoke("next",0.06f);
		}
	}

}
