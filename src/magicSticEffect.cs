/*
 * Destroys its own game object one second after it starts.
 */
using UnityEngine;

public class magicSticEffect : MonoBehaviour {

	void Start () {
		Invoke ("remove",1f);
	}

	void remove(){
		Destroy(gameObject);
	}

}
