/*
 * Runs the intro: it fades audio and the screen in, plays the panel sequence, blocks skipping from
 * panel 4 on, and then fades out and loads the main scene.
 */
using UnityEngine;

public class IntroManager : MonoBehaviour {

	public FadingPanelSequence introSequence;
	public KeyCode keyExit;

	public float fadeInDuration;
	public float fadeOutDuration;
	public CanvasGroupFader faderGroup;

	void Start()
    {
		// The third argument is a rate: for example, a fadeInDuration of 2 gives 0.5 per second.
		AudioManager.Instance.FadeVolume (0, 1, 1.0f/fadeInDuration, true);
		faderGroup.FadeIn(fadeInDuration);

		Screen.lockCursor = true;
		Screen.showCursor = false;

        introSequence.StartSequence();
        introSequence.OnSequenceComplete += HandleOnSequenceComplete;
        introSequence.OnBeforeShowPanel += HandleOnBeforeShowPanel;
	}

    void HandleOnBeforeShowPanel(int panelNumber)
    {
        if (panelNumber >= 4)
        {
            // From the fifth panel (index 4) on, panels can no longer be skipped.
            introSequence.canSkipPanel = false;
        }
    }

    void HandleOnSequenceComplete()
    {
        // The level loads just as the fadeOutDuration-long audio and screen fade-out finishes.
        Invoke("NextLevel", fadeOutDuration);
        AudioManager.Instance.FadeVolume(1, 0, 1.0f / fadeOutDuration, true);
        faderGroup.FadeOut(fadeOutDuration);
    }

	public void NextLevel(){
		Application.LoadLevel ("MainScene");
	}

    void Update()
    {
		if(Input.GetKeyDown(keyExit)){
			Application.Quit();
		} 
    }
}
