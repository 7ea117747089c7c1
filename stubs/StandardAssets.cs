// Stand-in for the parts of Unity's Standard Assets that the game's scripts reach: the first-person
// CharacterMotor and MouseLook. The host (example/) moves and turns the player while they allow it.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
}

public class MouseLook : MonoBehaviour
{
}
