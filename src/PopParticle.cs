using UnityEngine;

public class PopParticle : MonoBehaviour {

	public ParticleSystem particle;

	void set(int num){
		// 0 and numbers past the colours get white; the colours index Vars.color from zero.
		if(num > Vars.color.Length || num == 0){
			particle.startColor = Color.white;
		}else {
			particle.startColor = Vars.color[num - 1];
		}
	}

}
