using UnityEngine;

public class GameManager 
	: MonoBehaviour {
    /// <summary>
    /// Set in Awake so other scripts can reach the manager from their own Start or later calls; the
    /// last instance to wake wins.
    /// </summary>
    public static GameManager Instance;
    public Transform startPosition;

    public GameObject endWall;
    public FadingPanelSequence collectAllSequence;
    public FadingPanelSequence lastZoneMissingSequence;
    public FadingPanelSequence endGameSequence;
    public float endGameDelay;

    public KeyCode keyExit;

    void Awake() {
        Instance = this;
        Screen.lockCursor = true;
        Screen.showCursor = false;
    }

    // Last Zone missing
    public void NotifyCollectAllButOne() {
        lastZoneMissingSequence.StartSequence();
    }

    // All Zones cleared - time to go!
    public void NotifyCollectAll() {
        collectAllSequence.StartSequence();
        endWall.SetActive(false);
    }

    // It's time to go to start
    public void TeleportToStart() {
        AnxietyManager.Instance.transform.position = startPosition.position;
        AnxietyManager.Instance.transform.rotation = startPosition.rotation;
        TonemappingGrayFader.Instance.StartFade();
    }

    // You made it to the end!!!
    public void NotifyEndGameZoneReached() {
        // Anxiety, breathing and attacks are all stopped before the ending panels start so nothing
        // keeps rising during the ending.
        AnxietyManager.Instance.StopAnxiety();
        BreathManager.Instance.HideBar();
        AnxietyAttackManager.Instance.StopAnxietyAttacks();
        endGameSequence.StartSequence();
        // Handlers are added after StartSequence, so any panel event raised during that call is
        // not seen here.
        endGameSequence.OnShowPanel += HandleOnShowPanel;
        endGameSequence.OnSequenceComplete += HandleOnSequenceComplete;
        RandomBlinkText.Instance.StopAndDisableSubliminalMessages();
    }

    void HandleOnSequenceComplete()
    {
        AnxietyManager.Instance.LockMovement();      
        AudioManager.Instance.FadeVolume(1,0,0.25f,true);
        // Movement is locked and audio fades at a quarter of the volume per second (four seconds)
        // before the scene loads after endGameDelay seconds.
        Invoke("EndGame", endGameDelay);
    }

    void HandleOnShowPanel(int panelNumber)
    {
        // The fifth panel (number 4) of the ending is the cue for fading the tone mapping to black.
        if (panelNumber == 4)
        {
            TonemappingGrayFader.Instance.StartFadeOut();
        }
    }   

    public void EndGame() {
		Application.LoadLevel("IntroScene");
	}

    void Update()
    {
        if (Input.GetKeyDown(keyExit))
        {
            Application.Quit();
        }
    }
}
