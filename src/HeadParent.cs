/*
 * Locks both door joints at start and frees their swing once, on the first collision whose
 * relative speed exceeds 10, also telling the hit collider's ChildDestroy.
 */
using UnityEngine;

public class HeadParent : MonoBehaviour {
	public GameObject DoorLeft;
	public GameObject DoorRight;

	public bool IsMotionFree;
	public int WhoI;
	
	void Start () {
		IsMotionFree = false;
		ConfigurableJoint cj1 = DoorLeft.GetComponent<ConfigurableJoint>();
		cj1.angularYMotion = ConfigurableJointMotion.Locked;
		ConfigurableJoint cj2 = DoorRight.GetComponent<ConfigurableJoint>();
		cj2.angularYMotion = ConfigurableJointMotion.Locked;
	}
	// Ovdija se posuduje kolizija
	void OnCollisionEnter(Collision collision) {
		// contacts[0].thisCollider is this object's own collider at the first contact; the child
		// lookup includes that collider's GameObject itself.
		ChildDestroy cs = collision.contacts [0].thisCollider.gameObject.GetComponentInChildren<ChildDestroy> ();

		if (collision.relativeVelocity.magnitude > 10) {
			if (cs != null) {
				cs.ItsMe ();
			}

			if (IsMotionFree == false) {
				ConfigurableJoint cj1 = DoorLeft.GetComponent<ConfigurableJoint>();
				cj1.angularYMotion = ConfigurableJointMotion.Free;
				ConfigurableJoint cj2 = DoorRight.GetComponent<ConfigurableJoint>();
				cj2.angularYMotion = ConfigurableJointMotion.Free;
				IsMotionFree = true;
			}
		}
	}
}
