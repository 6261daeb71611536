/*
 * Destroys its GameObject on the first frame when every ParticleSystem in it and its children
 * reports stopped; with none found, that happens at once.
 */
using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour {

	private ParticleSystem[] particleSystems;

	// Use this for initialization
	void Start () {
		particleSystems = GetComponentsInChildren<ParticleSystem> ();
	}

	void Update (){
		bool stopped = true;
		foreach(ParticleSystem ps in particleSystems)
		{
			if(!ps.isStopped) stopped = false;
		}
		
		if(stopped) Destroy(gameObject);
	}

}
