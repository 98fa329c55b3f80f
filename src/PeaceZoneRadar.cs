/*
 * Spins a radar image and sets its size and opacity from the distance to the nearest remaining
 * peace zone. The image grows and fades between its near and far settings as that distance
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PeaceZoneRadar : MonoBehaviour {

    public Transform referenceTransform;
    public float distanceNear;
    public float distanceFar;
    public float sizeNear;
    public float sizeFar;
    public float alphaNear;
    public float alphaFar;
    

    private RawImage radarImage;

    void Awake()
    {
        radarImage = GetComponent<RawImage>();
    }

	void Start () {
        SetRadarSizeAlpha(sizeFar, alphaFar);
	}
	
	void Update () {
        ShowAppropriateAspect();
        // The image turns clockwise at 10 degrees per second.
        radarImage.rectTransform.Rotate(new Vector3(0, 0, -10 * Time.deltaTime));
	}

    public void ShowAppropriateAspect()
    {
        PeaceZone nearestZone = null;
        float distance = -1;

        if (PeaceZoneManager.Instance)
        {
            // Without an Instance or a remaining zone, the radar keeps its last size and opacity.
            nearestZone = PeaceZoneManager.Instance.GetNearest(referenceTransform, out distance);

            if (nearestZone != null)
            {
                // InverseLerp clamps: for example, with near 5 and far 50, a distance of 27.5
                // gives 0.5, and anything past 50 gives 1.
                float factor = Mathf.InverseLerp(distanceNear, distanceFar, distance);
                float size = Mathf.Lerp(sizeNear, sizeFar, factor);
                float alpha = Mathf.Lerp(alphaNear, alphaFar, factor);
                SetRadarSizeAlpha(size, alpha);
            }
        }
    }

    public void SetRadarSizeAlpha(float size, float alpha = 1)
    {
        radarImage.rectTransform.sizeDelta = new Vector2(size, size);
        Color tmpColor = radarImage.color;
        tmpColor.a = alpha;
        radarImage.color = tmpColor;
    }
}
