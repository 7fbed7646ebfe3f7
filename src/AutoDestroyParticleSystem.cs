/*
 * Destroys its GameObject once the attached ParticleSystem's main duration has passed after Start.
 */
using UnityEngine;

public class AutoDestroyParticleSystem : MonoBehaviour {
	
	void Start()
	{
		Destroy(this.gameObject,this.GetComponent<ParticleSystem>().main.duration);
	}

}
