using UnityEngine;
using UnityEngine.UI;

public class FadingPanel : MonoBehaviour {
	/// panelState is used for fading the panel in and out
	public enum PanelState {Appear, Stay, Disappear};
	public PanelState panelState;
	
	/// How long should the panel appear / stay / disappear?
	public float durationAppear;
	public float durationStay;
	public float durationDisappear;
	
	private CanvasGroup panelGroup;
	private float       fadeRatio;
	private float       fadeRate;
	
	/// This component has to have a text child with a Text component...
	public Text         panelText;
	
	public GameObject   skipHintObject;
	public GameObject   skipPanelHintObject;
	
	void Awake () {
		panelGroup = GetComponent<CanvasGroup>();
        // Hidden here because Start does not set alpha; the first Update then computes it from
        // fadeRatio.
        panelGroup.alpha = 0; // This should happen already, but in case of weird (?) scene loading or so, make sure the panel is invisible in the beginning.
	}
	
	// Use this for initialization
	void Start () {
		PanelAppear();
	}
	
	public void HideSkipHint () {
		if (skipHintObject) {
			skipHintObject.SetActive(false);
		}
	}
	
	public void HideSkipPanelHint () {
		if (skipPanelHintObject) {
            skipPanelHintObject.SetActive(false);
		}
	}
	
	public void PanelAppear () {
		panelState = PanelState.Appear;
		fadeRatio  = 0;
		fadeRate   = 1f / durationAppear;
	}
	
	public void PanelStay () {
		panelState = PanelState.Stay;
		fadeRatio  = 1;
		fadeRate   = 0;
		
		// PanelDisappear cancels this invoke so an early disappear cannot be fired a second time.
		Invoke ("PanelDisappear", durationStay);
	}
	
	public void PanelDisappear () {
		CancelInvoke ("PanelDisappear");
		panelState = PanelState.Disappear;
		// Starts from fully shown even when called during Appear, so the panel can jump to full
		// before fading out.
		fadeRatio  = 1;
		fadeRate = -1f / durationDisappear;
	}
	
	void Update () {
		// This should fade the panel in and out.
		fadeRatio += fadeRate * Time.deltaTime;
		// fadeRatio is not clamped; SmoothStep clamps to 0..1, which is how alpha reaches exactly
		// 0 for the end check.
		panelGroup.alpha = Mathf.SmoothStep (0, 1, fadeRatio);
		
		// If it finished fading, make it stay. And otherwise, fade it out again.
		if (panelState == PanelState.Appear && fadeRatio >= 1) {
			PanelStay ();
		}
		if (panelGroup.alpha <= 0 && panelState == PanelState.Disappear) {
			// Relax the anxiety and remove the panel.
			if (AnxietyManager.Instance) {
				AnxietyManager.Instance.RelaxToInitialAnxiety();
			}
			
			// After this the sequence's reference to this panel compares as null, which the skip
			// checks rely on.
			DestroyImmediate (gameObject);
		}
	}
	
	public void SetText (string text) {
		panelText.text = text;
	}
}
