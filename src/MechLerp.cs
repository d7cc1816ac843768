using UnityEngine;

// Smooths a copy of another player's mech online; PlayerController only switches it off.
public class MechLerp : MonoBehaviour {
}
