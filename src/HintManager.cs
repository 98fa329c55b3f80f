/*
 * Shows a timed series of hint panels taken from a multi-line text while player movement is
 * locked. When the last hint appears, or when the player skips, it unlocks movement, shows the
 * zone counter and starts anxiety attacks. ShowHint and NextHint chain through Invoke, and Update
 * can cut the chain short.
 */
using UnityEngine;

public class HintManager : MonoBehaviour {

    public float initialHintDelay;
	public int hintNumber;
	public float hintDuration;

	[TextArea(3, 10)]
	public string hints;

	public GameObject hintPrototype;
	public Transform hintsRoot;
	public KeyCode skipKey;

    public bool inhibitSkipBeforeHint;
    /// <summary>
    /// This is the index of the first hint that may be skipped when inhibitSkipBeforeHint is set.
    /// </summary>
    public int inhibitSkipBeforeHintNumber;

	private string[] splittedHints;
	private HintPanel currentPanel;

	void Start(){
		SplitHints();
        // Movement stays locked until NoMoreHints runs.
        AnxietyManager.Instance.LockMovement();
        Invoke ("ShowHint", initialHintDelay);
	}

	public void SplitHints(){
		string seps = System.Environment.NewLine+"\n\r";
		// Each character of seps is a separator on its own, so consecutive separators produce
		// empty entries in the array.
		splittedHints = hints.Split(seps.ToCharArray());
	}

	public void ShowHint(){
		GameObject hintItem = Instantiate(hintPrototype) as GameObject;
		hintItem.transform.SetParent(hintsRoot, false);
		currentPanel = hintItem.GetComponent<HintPanel>();
		currentPanel.SetText(splittedHints[hintNumber]);

        if (inhibitSkipBeforeHint && hintNumber < inhibitSkipBeforeHintNumber)
        {
            currentPanel.HideSkipHint();
        }

        // Only the last hint triggers NoMoreHints here, and it does so as soon as it appears
        // rather than after hintDuration.
        if (hintNumber + 1 < splittedHints.Length)
        {
            Invoke("NextHint", hintDuration);
        }
        else
        {
            NoMoreHints();
        }
    }

    public void NoMoreHints()
    {
        AnxietyManager.Instance.UnlockMovement();
        PeaceZoneManager.Instance.FadeCounterIn();
        AnxietyAttackManager.Instance.StartAnxietyAttacks();
    }

	public void NextHint(){
		hintNumber++;
		ShowHint();
	}

	void Update(){
		// A skip only counts while the current panel is in its Stay phase.
		if(Input.GetKeyDown(skipKey) && currentPanel && currentPanel.hintState == HintPanel.HintState.Stay){
            if (!inhibitSkipBeforeHint || (inhibitSkipBeforeHint && hintNumber >= inhibitSkipBeforeHintNumber))
            {
                if (currentPanel && currentPanel.hintState != HintPanel.HintState.Disappear)
                {
                    currentPanel.HintDisappear();
                    // A skip cancels every hint still waiting and starts the game at once, unless the
                    // last hint already started it when it appeared.
                    CancelInvoke("NextHint");
                    // If this is the last hint, NoMoreHints already ran in ShowHint, so it is not
                    // called again.
                    if (hintNumber + 1 < splittedHints.Length)
                    {
                        NoMoreHints();
                    }
                }
            }
		}
	}
}
