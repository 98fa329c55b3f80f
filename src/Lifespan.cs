/*
 * Destroys its object life seconds after Start.
 */
using UnityEngine;

public class Lifespan : MonoBehaviour {
	public float life = 1.0f;

	void Start () {
		Destroy (gameObject, life);
	}
}
