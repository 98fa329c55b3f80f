/*
 * Copies selected axes of a target's position, plus an offset, onto this object in Update or
 * LateUpdate.
 */
using UnityEngine;

public enum LockMoment {
	Update,
	LateUpdate
}

public class LockPosition : MonoBehaviour {

	public Transform lockedObject;
	
	public bool lockX;
	public bool lockY;
	public bool lockZ;
	
	public LockMoment lockMoment;
	
	public bool keepInitialOffset = true;
	public Vector3 lockOffset = Vector3.zero;

	void Start(){

		Vector3 currentPos = lockedObject != null ? lockedObject.transform.position : Vector3.zero;

		if(keepInitialOffset) {
			// For example, with this object at (3,5,0) and the target at (1,1,0), the offset is
			// (2,4,0).
			lockOffset = transform.position - currentPos;
		}
	}

	void Update() {
		if(lockMoment == LockMoment.Update)
			ApplyLockNow();
	}
	
	void LateUpdate() {
		if(lockMoment == LockMoment.LateUpdate)
			ApplyLockNow();
	}

	public void ApplyLockNow() {

		// A missing target counts as the world origin.
		Vector3 currentPos = lockedObject != null ? lockedObject.transform.position : Vector3.zero;
		Vector3 finalPos = transform.position;

		// Axes that aren't locked keep their current value; with the offset above and only lockX
		// set, a target at (4,1,0) moves this object's x to 6.
		if(lockX)
			finalPos.x = currentPos.x + lockOffset.x;

		if(lockY)
			finalPos.y = currentPos.y + lockOffset.y;

		if(lockZ)
			finalPos.z = currentPos.z + lockOffset.z;

		transform.position = finalPos;
	}

    public virtual void SimpleLockAllOn(Transform target)
    {
		lockedObject = target;
		lockX = true;
		lockY = true;
		lockZ = true;
        lockOffset = Vector3.zero;
        // This stops Start from overwriting the zero offset if the method runs before Start.
        keepInitialOffset = false;
    }
}
