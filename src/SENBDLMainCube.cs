using UnityEngine;

// The demo's main cube: the orbiting cubes glow with the opposite of its colour.
public class SENBDLMainCube : MonoBehaviour {
	public Color glowColor;

	void Awake () {
		SENBDLGlobal.mainCube = this;
	}

	void Update () {
		renderer.material.SetColor("_EmissionColor", glowColor);
		light.color = glowColor;
	}
}
