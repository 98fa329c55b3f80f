/*
 * Drives one hint panel through appear, stay and disappear phases by moving a fade ratio each
 * frame and smoothing it into the CanvasGroup alpha. Reaching full fade switches to Stay, a timer
 * starts Disappear, and reaching zero alpha resets anxiety and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintPanel : MonoBehaviour {

	public enum HintState{
		Appear,
		Stay,
		Disappear
	}

	public HintState hintState;

	public float durationAppear;
	public float durationStay;
	public float durationDisappear;

	public Text hintText;
    public GameObject skipHintObject;

	private CanvasGroup hintGroup;
	private float fadeRatio;
	private float fadeRate;

	void Awake(){
		hintGroup = GetComponent<CanvasGroup>();
		// The alpha starts at zero so the panel doesn't flash before its first Update.
		hintGroup.alpha = 0;
	}
	
    void Start()
    {
        HintAppear();
    }

    public void HideSkipHint()
    {
        if (skipHintObject)
        {
            skipHintObject.SetActive(false);
        }
    }

	public void HintAppear(){
		hintState = HintState.Appear;
		fadeRatio = 0f;
		fadeRate = 1f/durationAppear;
	}

	public void HintStay(){
		hintState = HintState.Stay;
		fadeRatio = 1f;
		fadeRate = 0f;
		Invoke("HintDisappear", durationStay);
	}

	public void HintDisappear(){
		// Cancelling the pending call stops a skipped panel from restarting its disappearance when
		// the stay timer fires.
		CancelInvoke("HintDisappear");
		hintState = HintState.Disappear;
		fadeRatio = 1f;
		fadeRate = -1f/durationDisappear;
	}

	void Update(){
		fadeRatio += fadeRate*Time.deltaTime;
		// SmoothStep clamps, so the alpha stays between 0 and 1 even when fadeRatio overshoots.
		hintGroup.alpha = Mathf.SmoothStep(0,1,fadeRatio);

		if(hintState == HintState.Appear && fadeRatio >=1){
			HintStay();
		}
		if(hintGroup.alpha <=0 && hintState == HintState.Disappear){
            AnxietyManager.Instance.ResetToInitialAnxiety();
			// The panel removes itself at once; HintManager only ever holds the latest panel.
			DestroyImmediate(gameObject);
		}
	}

	public void SetText(string text){
		hintText.text = text;
	}
}
