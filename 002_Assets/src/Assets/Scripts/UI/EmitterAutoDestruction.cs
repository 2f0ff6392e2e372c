using UnityEngine;

public class EmitterAutoDestruction : MonoBehaviour {

	ParticleSystem _emitter;
    // Use this for initialization
    void Awake () {
	_emitter = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
	// The object is removed once the particle system has no live particles. Without a
	// ParticleSystem it is never removed.
	if(_emitter != null && !_emitter.IsAlive())
	{
	Destroy(gameObject);
	}
	}
}
