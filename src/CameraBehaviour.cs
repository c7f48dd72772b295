using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{

    public Transform target;
    public float ping = 1.0f;
    public float speed = 1f;
    
    private float m_OffsetZ;
    private Vector3 m_LastTargetPosition;
    private Vector3 m_CurrentVelocity;
    private Vector3 m_LookAheadPos;

    // Use this for initialization
    void Start()
    {
        m_LastTargetPosition = target.position;
        // The camera is detached from its parent so it no longer inherits the target's movement.
        m_OffsetZ = (transform.position - target.position).z;
        transform.parent = null;        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 cameraPos = transform.position;
        cameraPos.z = target.position.z + m_OffsetZ;

        // With the defaults, the factor ping * speed is 1, so the camera snaps to the target's z,
        // kept at its starting offset, every frame. Lower values give a smoothed follow.
        transform.position = Vector3.Lerp(transform.position, cameraPos, ping * speed);
    }
}
