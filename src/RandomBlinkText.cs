/*
 * Flashes random lines of text on screen on a self-rescheduling timer, with shorter pauses as
 * smoothed anxiety rises. A key toggles the messages and briefly shows their state; the end of the
 * game stops them for good. BlinkIn and BlinkOut call each other through Invoke, and every change
 * of mode cancels both before rescheduling.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBlinkText : MonoBehaviour {

    public static RandomBlinkText Instance;
    public float initialDelay;
    public float minBlinkDelay;
    public float maxBlinkDelay;
    public float minBlinkDelayAnxiety;
    public float maxBlinkDelayAnxiety;
    public float blackDuration;
    public float whiteDuration;

	[TextArea(3, 10)]
	public string lines;

    public KeyCode keyToggleSubliminalText;
    public bool subliminalTextEnabled = false;
    private bool subliminalTextUnavailable = false;

	private string[] splittedLines;
    private bool blinkblack = false;
    private Text text;

    public void Awake()
    {
        Instance = this;
        text = GetComponent<Text>();
        // The text starts hidden, and the cycle only begins in Start if the messages are enabled.
        text.enabled = false;
    }

	void Start(){
		SplitLines();
		if (subliminalTextEnabled) {
			Invoke("BlinkIn", initialDelay);
		}
	}

	public void SplitLines() {
		string seps = System.Environment.NewLine+"\n\r";
		// Each character of seps is a separator on its own, so consecutive separators produce
		// empty entries in the array.
		splittedLines = lines.Split(seps.ToCharArray());
	}

    public void BlinkIn()
    {
        text.enabled = true;
        text.color = Color.gray;
		text.text = splittedLines[Random.Range(0,splittedLines.Length)];
        Invoke("BlinkOut", blackDuration);
    }

    public void BlinkWhite()
    {
        text.color = Color.white;
        Invoke("BlinkOut", whiteDuration);
    }

    public void BlinkOut()
    {
        text.enabled = false;
        // The pause blends a normal and an anxious random delay by anxiety: for example, 8 s and
        // 1.5 s at anxiety 0.5 give 4.75 s.
        Invoke("BlinkIn", Mathf.Lerp(Random.Range(minBlinkDelay, maxBlinkDelay), Random.Range(minBlinkDelayAnxiety, maxBlinkDelayAnxiety), AnxietyManager.Instance.SmoothedAnxietyAmount));
    }

    public void Update()
    {
        if (Input.GetKeyDown(keyToggleSubliminalText) && !subliminalTextUnavailable)
        {
            if (subliminalTextEnabled)
            {
                subliminalTextEnabled = false;
                // BlinkIn is used here to show the text; its chosen line and scheduled BlinkOut
                // are replaced right after.
                this.BlinkIn();
                text.text = "SUBLIMINAL MESSAGES: OFF";
                CancelInvoke("BlinkIn");
                CancelInvoke("BlinkOut");
                // The status message stays for 4 s, then the text hides and no cycle is running.
                Invoke("DisableText",4);
            }
            else
            {
                subliminalTextEnabled = true;
                this.BlinkIn();
                text.text = "SUBLIMINAL MESSAGES: ON";
                CancelInvoke("BlinkIn");
                CancelInvoke("BlinkOut");
                // After the 4 s status message, BlinkOut hides it and restarts the cycle.
                Invoke("BlinkOut", 4);
            }
        }
    }

    public void DisableText()
    {
        text.enabled = false;
    }

    public void StopSubliminalMessages()
    {
        this.BlinkIn();
        text.text = string.Empty;
        CancelInvoke("BlinkIn");
        CancelInvoke("BlinkOut");
        DisableText();
    }

    public void StopAndDisableSubliminalMessages()
    {
        StopSubliminalMessages();
        // Once this is set, the toggle key is ignored for good.
        subliminalTextUnavailable = true;
    }
}
