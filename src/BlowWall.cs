using UnityEngine;

//File to describe block destroying on TNT explosion
public class BlowWall : MonoBehaviour
{
    /// <summary>
    /// Runs when a message named "Blow" is sent to the object, and removes the block at once.
    /// </summary>
    void Blow()
    {
        Destroy(gameObject);
    }
}
