/*
 * Immediately loads the scene named Main when this object starts.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	
	void Start () {

		Application.LoadLevel ("Main");
	}

}
