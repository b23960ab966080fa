/*
 * Destroys its own game object 1.5 seconds after it starts.
 */
using UnityEngine;

public class ClearEffect : MonoBehaviour {

	void Start () {
		Invoke ("remove",1.5f);
	}

	void remove(){
		Destroy(gameObject);
	}
}
