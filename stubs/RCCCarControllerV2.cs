// Stand-in for the car controller (outside code): only the two switches the game's scripts turn.
// Driving itself is left to the host, which sets the car's speed.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public bool isDrive = true;
	public bool isSteerControl = true;
}
