/*
 * Makes the cube glow and light in a colour opposite to the main cube's glow, pulsing at a random
 * speed and phase.
 */
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour {
	float pulseSpeed;
	float phase;

	Vector3 Vec3(float x)
	{
		return (new Vector3(x, x, x));
	}
	void Start () {
		transform.localScale = Vec3 (1.5f);
		pulseSpeed = Random.Range(4f,8f);
		phase = Random.Range(0,Mathf.PI*2);
	}
	
	// Update is called once per frame
	void Update () {
		Color oppositeColor = SENBDLGlobal.mainCube.glowColor;
		oppositeColor.r = 1-oppositeColor.r;
		oppositeColor.g = 1-oppositeColor.g;
		oppositeColor.b = 1-oppositeColor.b;
		// Mixing in 10% white keeps the inverted colour from being fully dark.
		oppositeColor = Color.Lerp (oppositeColor, Color.white, 0.1f);
		// The factor (sin × 0.49 + 0.51) runs from 0.02 to 1; squaring it gives about 0.0004 to 1.
		oppositeColor = oppositeColor * Mathf.Pow((Mathf.Sin (Time.time*pulseSpeed + phase)*0.49f+0.51f),2f);
		renderer.material.SetColor("_EmissionColor", oppositeColor);
		light.color = oppositeColor;
	}
}
