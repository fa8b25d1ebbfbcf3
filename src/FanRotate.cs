using UnityEngine;

public class FanRotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Turns 50 degrees per frame, so spin speed follows frame rate.
        transform.Rotate(0, 0, 50);
	}
}
