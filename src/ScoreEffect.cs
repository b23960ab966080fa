/*
 * Floats a score label to a fixed point, then hands the score to GameManager.addScore and destroys
 * itself. The call also passes whether lastEffect was received before the tween ended.
 */
using UnityEngine;

public class ScoreEffect : MonoBehaviour {

	public UILabel txt;
	GameManager manager;

	int score;
	bool isLast;

	void init(int num){

		manager = GameObject.Find("GameManager").GetComponent<GameManager>();

		score = num;

		txt.text = score.ToString();

		txt.depth = 10;
		TweenPosition tp = gameObject.AddComponent<TweenPosition>();
		tp.from = transform.localPosition;
		tp.to = new Vector3(0f,-610f,0f);
		// The integer range gives 5 to 8, so the flight takes 0.5 to 0.8 seconds.
		tp.duration = (float)Random.Range(5,9)/10;
		tp.enabled = true;
		tp.eventReceiver = gameObject;
		tp.callWhenFinished = "addScore";
	}

	void lastEffect(){
		isLast = true;
	}

	void addScore(){
		manager.addScore(score,isLast);
		Destroy(gameObject);
	}
	
}
