/*
 * Activates the vehicle chosen earlier, points the main camera at it, and every 1.2 seconds moves
 * this object by a fixed step along x or z whenever the vehicle has drifted far enough from it.
 */
using UnityEngine;

public class MapSet : MonoBehaviour {
	
	public GameObject c2;
	public GameObject c3;
	public GameObject c4;




	float X_Diference = 620;
	float Z_Diference = 650;

	float X_Move = 1788;
	float Z_Move = 1617;


	GameObject CAR;

	/// <summary>
	/// Static, so it is shared by every MapSet; while it is false, MainMap leaves all of them in
	/// place.
	/// </summary>
	public static bool IsAccess;
	// Use this for initialization
	void Start () {
		IsAccess = true;
		// GetInt returns 0 when the key is unset, so c2 is used by default; only 0, 1 and 2 pick a
		// vehicle.
		int car = PlayerPrefs.GetInt ("selectedCar");  // DA Bi se znalo Koja je MASINA
		if (car == 0) {

			CAR = c2;

		} else if (car == 1) {

			CAR = c3;

		} else  if (car == 2) {

			CAR = c4;

		} 
		// The chosen vehicle is the one made active as the Player and the one the camera follows.
		CAR.SetActive(true);
		Camera.main.GetComponent<FolowCam>().car = CAR.transform;
		InvokeRepeating ("MainMap", 1.2f, 1.2f); // POkreni Se posljedna
	}
	
	// Update is called once per frame
	void Update () {
	}


	void MainMap(){

		if (IsAccess) {
			// Example: this object at x 0 and the car at x 1200 gives a distance of 1200, at least
			// 620, so x becomes 1788, now 588 from the car, and it stays there.
			if (this.transform.position.x >= CAR.transform.position.x) {
				float Duzina = Mathf.Abs (this.transform.position.x - CAR.transform.position.x);
				if (Duzina >= X_Diference) {
					this.transform.position = new Vector3 (this.transform.position.x - X_Move, this.transform.position.y, this.transform.position.z);
				}
			} 

			else if (this.transform.position.x < CAR.transform.position.x) {
				float Duzina = Mathf.Abs(CAR.transform.position.x - this.transform.position.x) ;
				if(Duzina >= X_Diference){
					this.transform.position = new Vector3 (this.transform.position.x + X_Move, this.transform.position.y, this.transform.position.z);
				}
			} 

			// Z is handled separately, with its own threshold and step, so one tick can move this
			// object on both axes.
			if (this.transform.position.z >= CAR.transform.position.z) {
				float Duzina = Mathf.Abs (this.transform.position.z - CAR.transform.position.z);
				if (Duzina >= Z_Diference) {
					this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, this.transform.position.z - Z_Move);
				}
			} 

			else if (this.transform.position.z < CAR.transform.position.z) {
				float Duzina = Mathf.Abs(CAR.transform.position.z - this.transform.position.z) ;
				if(Duzina >= Z_Diference){
					this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, this.transform.position.z + Z_Move);
				}
			} 
		}
	}
}
