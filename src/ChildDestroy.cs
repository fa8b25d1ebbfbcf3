using UnityEngine;

/// <summary>
/// A part that breaks off the car on a hard hit (HeadParent): it gets a Rigidbody and is gone 3 s later.
/// </summary>
public class ChildDestroy : MonoBehaviour {
	int Check = 0;

	/// <summary>
	/// Check makes this run once, as in Fan.ItsMe.
	/// </summary>
	public void ItsMe () {
		if (Check == 0)
		{
			Check = 1;
			gameObject.AddComponent<Rigidbody>();
			Destroy(gameObject, 3);
		}
	}
}
