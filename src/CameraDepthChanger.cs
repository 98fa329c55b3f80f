using UnityEngine;

[RequireComponent (typeof (Camera))]
public class CameraDepthChanger : MonoBehaviour {
	/// When to change the camera's depth?
	public enum ChangeCameraMoment {OnAwake, OnStart, OnRequest}
	public ChangeCameraMoment changeMoment;
	
	/// How deep should the camera be moved to?
	public int depthValue;
	
	void Awake () {
		if (changeMoment == ChangeCameraMoment.OnAwake) {
			ChangeCameraDepth();
		}
	}
	
	// Use this for initialization
	void Start () {
		if (changeMoment == ChangeCameraMoment.OnStart) {
			ChangeCameraDepth();
		}
	}
	
	/// <summary>
	/// Sets the depth on every call; with OnRequest it only changes when something else calls this
	/// method.
	/// </summary>
	public void ChangeCameraDepth () {
		camera.depth = depthValue;
	}
}
