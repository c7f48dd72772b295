// Stand-in for the CharacterMotorC character motor script the player carries; BombeeController
// only looks it up.
using UnityEngine;

public class CharacterMotorC : MonoBehaviour
{
}
