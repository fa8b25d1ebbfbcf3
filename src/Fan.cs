/*
 * Turns a fan part loose once: it gains a Rigidbody of mass 5, marks DM as main fan when Imain is
 * 1, and is destroyed 3 seconds later.
 */
using UnityEngine;
public class Fan : MonoBehaviour {
    public DriveMe DM=null;
    public int Imain=0;
    int Check = 0;
	public void ItsMe( ) {
        if (Check == 0)
        {
            Check = 1;
            Rigidbody rbd = gameObject.AddComponent<Rigidbody>();
            rbd.mass = 5;
            if (Imain ==1)  
            {
                DM.IsMainFan = true;
            }
            Destroy(gameObject, 3);
        }
	}
	
}
