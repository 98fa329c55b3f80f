using UnityEngine;

public class TeleportingWall : MonoBehaviour {

    void Awake()
    {
        // The wall stays in the scene for collisions but cannot be seen.
        renderer.enabled = false;
    }
}
