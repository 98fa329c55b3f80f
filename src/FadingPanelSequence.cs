/*
 * Shows a chain of FadingPanel instances, one for each line of panelsText. A new panel is spawned
 * under panelsRoot every panelDelay seconds. While the sequence runs, movement is locked and
 * anxiety attacks are removed. Events fire at the sequence start and end and around each panel.
 * Keys can skip the whole sequence or just the current panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadingPanelSequence : MonoBehaviour {
	public int   currentPanelNumber = 0;
	/// How long will the FadingPanel prototype wait between fading in and fading out?
	public float panelDelay;
	
	// Separated by new lines!
	[TextArea(3,10)]
	public string panelsText;
	
	public GameObject panelPrototype;
	public Transform  panelsRoot;
	
	public delegate void PanelEvent (int panelNumber);
	public delegate void SequenceEvent ();
	public event PanelEvent    OnBeforeShowPanel;
	public event PanelEvent    OnShowPanel;
	public event SequenceEvent OnSequenceStart;
	public event SequenceEvent OnSequenceComplete;
	
	public bool     canSkipSequence = false;
	public KeyCode  skipKey;
	public bool     canSkipPanel = false;
	public KeyCode  skipPanelKey;
	
	private string[]	 splittedPanelTexts;
	private FadingPanel  currentPanel;
	
	void Awake () {
		SplitTexts ();
	}
	
	public void StartSequence () {
		if (AnxietyManager.Instance) {
			AnxietyManager.Instance.LockMovement();
		}
		if (AnxietyAttackManager.Instance) {
			AnxietyAttackManager.Instance.KillAllAnxietyAttacks ();
		}
		if (OnSequenceStart != null) {
			OnSequenceStart();
		}
		
		ShowPanel ();
	}
	
	public void SplitTexts () {
		string newlineString = System.Environment.NewLine + "\n" + "\r";
		// Every listed character separates texts on its own. For example, "A\r\nB" splits into
		// "A", "" and "B".
		splittedPanelTexts = panelsText.Split (newlineString.ToCharArray ());
	}
	
	public void ShowPanel () {
		if (OnBeforeShowPanel != null) {
			OnBeforeShowPanel(currentPanelNumber);
		}
		
		GameObject newPanel = Instantiate (panelPrototype) as GameObject;
		
		newPanel.transform.SetParent (panelsRoot, false);
		currentPanel = newPanel.GetComponent<FadingPanel>();
		currentPanel.SetText (splittedPanelTexts[currentPanelNumber]);
		if (!canSkipSequence) {
			currentPanel.HideSkipHint ();
		}
		if (!canSkipPanel) {
			currentPanel.HideSkipPanelHint ();
		}
		// Only the last panel schedules NoMorePanels, which unlocks movement and completes the
		// sequence. Old panels are not removed here, because each FadingPanel destroys itself once
		// it fades out.
		if (currentPanelNumber + 1 < splittedPanelTexts.Length) {
			// Show next panel after this one.
			Invoke ("NextPanel", panelDelay);
		} else {
			// Show that this is the last one.
			Invoke ("NoMorePanels", panelDelay);
		}
		if (OnShowPanel != null) {
			OnShowPanel(currentPanelNumber);
		}
	}
	
	public void NoMorePanels () {
		if (AnxietyManager.Instance) {
			AnxietyManager.Instance.UnlockMovement();
		}
		
		if (OnSequenceComplete != null) {
			OnSequenceComplete();
		}
	}
	
	public void NextPanel () {
		// Show next panel
		currentPanelNumber = Mathf.Min (currentPanelNumber + 1, splittedPanelTexts.Length - 1);
		ShowPanel ();
	}
	
	void Update () {
		// Skip sequence, if wanted.
		if (canSkipSequence && Input.GetKeyDown (skipKey)) {
			if (currentPanel && currentPanel.panelState != FadingPanel.PanelState.Disappear) {
				currentPanel.PanelDisappear ();
				// Both pending invokes are cancelled, so after a skip the sequence cannot advance
				// or complete a second time.
				CancelInvoke ("NextPanel");
				CancelInvoke ("NoMorePanels");
				NoMorePanels ();
			}
		}
		if (canSkipPanel && Input.GetKeyDown (skipPanelKey)) {
			// The last panel cannot be skipped this way; only a sequence skip ends it early.
			if (currentPanel && currentPanel.panelState != FadingPanel.PanelState.Disappear && currentPanelNumber < splittedPanelTexts.Length - 1) {
				currentPanel.PanelDisappear ();
				CancelInvoke ("NextPanel");
				NextPanel ();
			}
		}
	}
}
