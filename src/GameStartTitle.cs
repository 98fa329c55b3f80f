/*
 * Fades the title's CanvasGroup out while stretching it vertically, then switches the title off.
 * Awake schedules the fade, the fade schedules the switch-off, and Update does the work while
 * isFading is set.
 */
using UnityEngine;

public class GameStartTitle : MonoBehaviour {

    public float delayBeforeFade;
    public float fadeOutDuration;
    public float maximumVerticalStretch;
    private CanvasGroup groupTitle;
    private bool isFading = false;

    public void Awake()
    {
        groupTitle = GetComponent<CanvasGroup>();
        // The title stays fully visible for delayBeforeFade seconds before fading starts.
        Invoke("StartFading", delayBeforeFade);
    }

    public void StartFading()
    {
        isFading = true;
        // Switching off at twice fadeOutDuration leaves the title at zero alpha and full stretch
        // for the second half.
        Invoke("DeactivateTitle", fadeOutDuration*2);
    }

    public void Update()
    {
        if (isFading)
        {
           groupTitle.alpha -= Time.deltaTime / fadeOutDuration;
           Vector3 scale = gameObject.transform.localScale;
           // At alpha 1 the height scale is 1, and at alpha 0 it is maximumVerticalStretch; Lerp
           // clamps, so the stretch stops there.
           scale.y = Mathf.Lerp(maximumVerticalStretch, 1, groupTitle.alpha);
           gameObject.transform.localScale = scale;
        }
    }

    public void DeactivateTitle()
    {
        isFading = false;
        gameObject.SetActive(false);
    }
}
