using UnityEngine;

public class TeleportingWall : MonoBehaviour {

    void Awake()
    {
        // The wall stays in the scene for collisions but cannot be seen.
        renderer.enabled = false;
    }

    // Until every zone is found (GameManager.NotifyCollectAll turns the wall off), walking into it
    // sends the player back.
    void OnTriggerEnter(Collider other)
    {
        GameManager.Instance.TeleportToStart();
    }
}
