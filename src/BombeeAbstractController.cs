using UnityEngine;

//Base type of the movement joystick the player controller can hold
public abstract class BombeeAbstractController : MonoBehaviour
{
}
