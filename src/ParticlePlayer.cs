/*
 * Gives other components a single call, play(), that starts the assigned particle system.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour {
	public ParticleSystem _particle;

	public void play() {
		_particle.Play();
	}
}
