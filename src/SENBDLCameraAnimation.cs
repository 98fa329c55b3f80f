/*
 * Moves the camera around the origin, always looking at it. Rotating the up vector by Euler angles
 * that grow with time along a random direction sets its path, and a pulsing radius sets its
 * distance.
 */
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour {
	Vector3 randomRotation;
	Vector3 randomModRotation;
	
	void Start () {
		randomRotation = new Vector3(Random.Range(-1f,1f), Random.Range(-1f,1f), Random.Range(-1f,1f));
		randomRotation = Vector3.Normalize (randomRotation);
		
		randomModRotation = new Vector3(Random.Range(-1f,1f), Random.Range(-1f,1f), Random.Range(-1f,1f));
		randomModRotation = Vector3.Normalize(randomModRotation);
	}
	
	// Update is called once per frame
	void Update () {
		// The radius runs between 50 at time 0 and 15 at 15 s, on a 30 s cycle; cubing holds it
		// near 15 for longer.
		float radius = 15.0f + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15.0f) * 0.5f+0.5f, 3.0f) * 35.0f;
		// The angles grow by 25 degrees per second, scaled per axis by the random unit vector.
		Vector3 pos = Quaternion.Euler(randomRotation * Time.time * 25) * (Vector3.up * radius);
		transform.position = pos;
		transform.LookAt (Vector3.zero);
	}
}
