/*
 * Moves a camera after the car in LateUpdate, easing it toward an offset in the car's local frame
 * and turning it to look at the car, both by damping times frame time.
 */
using UnityEngine;

public class FolowCam : MonoBehaviour {
    public Transform car;
    public Vector3 distance;
    public float positiondamping;
    public float rotationdamping;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void LateUpdate()
    {
        if (!car) return;
        // Rotating the offset by the car keeps (0, 3, -6) behind and above it at any heading; with
        // damping 5 at 60 fps each frame covers about 8% of the gap.
        Vector3 TargetPosition = car.position + car.rotation * distance;
        Vector3 smoothPosition = Vector3.Lerp(transform.position, TargetPosition, positiondamping * Time.deltaTime);
        transform.position = smoothPosition;
        Quaternion TargetRotation = Quaternion.LookRotation(car.position - transform.position, car.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation, Time.deltaTime * rotationdamping);
    }
}
