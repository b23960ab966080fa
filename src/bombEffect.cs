/*
 * Destroys its own game object one second after it starts.
 */
using UnityEngine;

public class bombEffect : MonoBehaviour {

	void Start () {
		Invoke ("remove",1f);
	}

	void remove(){
		Destroy(gameObject);
	}

}
