/*
 * Animates a status caption: each anim call shows zero to three dots after CONNECT, or after
 * LOADING once loading has run, and ready swaps in the start prompt.
 */
using UnityEngine;

public class LoadingTxtAnim : MonoBehaviour {

	public UILabel txt;

	int txtIdx;
	public TweenScale ts;

	int txtNum;

	void Start () {
	
	}

	void loading(){
		txtIdx = 1;
	}

	void ready(){

		// Stops any pending anim call so it cannot overwrite the start prompt.
		CancelInvoke();
		txt.text = "TOUCH TO START";
		txt.pivot = UIWidget.Pivot.Center;
		txt.transform.localPosition = new Vector3(0f,-569f,0f);
		txt.fontSize = 50;

		ts.enabled = true;
	}

	void anim(){
		// Counting runs 1, 2, 3, 0, so a first call shows one dot.
		txtNum++;

		if(txtNum == 4){
			txtNum = 0;
		}

		if(txtIdx == 0){
			switch(txtNum){
			case 0:
				txt.text = "CONNECT";
				break;
			case 1:
				txt.text = "CONNECT.";
				break;
			case 2:
				txt.text = "CONNECT..";
				break;
			case 3:
				txt.text = "CONNECT...";
				break;
			}
		}else{
			switch(txtNum){
			case 0:
				txt.text = "LOADING";
				break;
			case 1:
				txt.text = "LOADING.";
				break;
			case 2:
				txt.text = "LOADING..";
				break;
			case 3:
				txt.text = "LOADING...";
				break;
			}
		}

		Invoke("anim",0.5f);
	}

}
