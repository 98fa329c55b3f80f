/*
 * Eases the tone mapper's middle grey toward a target each frame and disables itself once close.
 * Each Start method sets a target and re-enables the component, which restarts the easing.
 */
using UnityEngine;

public class TonemappingGrayFader : MonoBehaviour {

    public static TonemappingGrayFader Instance;

    public float startGray;
    public float endGray;
    public float fadeSpeedMultiplier;

    private Tonemapping tm;

    public void Awake()
    {
        Instance = this;
        tm = this.GetComponent<Tonemapping>();
    }

	void Start () {
        StartFade();
	}

	public void StartFade () {
        this.enabled = true;
        // The value jumps to startGray and then eases toward endGray.
        tm.middleGrey = startGray;
	}

    public void StartFinalFade()
    {
        endGray = startGray;
        startGray = tm.middleGrey;
        this.enabled = true;
    }

    public void StartFadeOut()
    {
        endGray = 0;
        startGray = tm.middleGrey;
        this.enabled = true;
    }

    public void Update()
    {
        // Each frame closes the fraction deltaTime × multiplier of the remaining gap: for example,
        // going from 1 to 0 with a multiplier of 2 and dt of 0.02 gives 0.96.
        tm.middleGrey = Mathf.Lerp(tm.middleGrey, endGray, Time.deltaTime*fadeSpeedMultiplier);

        // Within 0.01 of the target the value snaps to it, and disabling the component stops
        // Update.
        if(Mathf.Abs(tm.middleGrey - endGray) < 0.01f){
            tm.middleGrey = endGray;
           this.enabled = false;
        }
    }
}
