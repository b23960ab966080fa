using UnityEngine;

public class PopParticle : MonoBehaviour {

	public ParticleSystem particle;

	void set(int num){
		// 0 and 9 or above get white; 1 to 8 index Vars.color from zero.
		if(num >= 9 || num == 0){
			particle.startColor = Color.white;
		}else {
			particle.startColor = Vars.color[num - 1];
		}
	}

}
