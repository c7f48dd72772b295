/*
 * Drives the player each frame from InControl's active device: the stick becomes single-axis
 * movement through the CharacterController, Action1 places a bomb, and the Cocoon child turns
 * toward the movement through a restartable coroutine while the camera tilts toward a pitch set by
 * that movement. Bombs are snapped to whole grid cells by the static CalculateClosestCell and
 * spaced by a cooldown of half their lifetime. PlayerBehaviour switches the larger-radius and
 * super-bomb effects through the two setters.
 */
using UnityEngine;
using System.Collections;
using InControl;

//Player controller
public class BombeeController : MonoBehaviour
{
    public float distance = 2.0f;
    public BombeeAbstractController movementJoystick;
    /// <summary>
    /// Copied to each new bomb's radius and doubled while blow-up is on.
    /// </summary>
    public int blowRadius = 1;
    public LifeCycleScript TNTObject;
    public int uiVertOffset = 50;
    public Camera cameraToInfluence;

    //bools for the buffs
    private bool blowUp = false;
    private bool superBomb = false;

    private CharacterMotorC cmotor;

    private CharacterController characterController;
    private Transform playerTransform;
    private float rotateAngle = 90;
    public float rotateSpeed = 15.0f;

    /// <summary>
    /// Seconds until another bomb may be placed; it may dip below 0, which still counts as ready.
    /// </summary>
    private float currentBombCD = 0;

    public float moveSpeed = 0.25f;
    /// <summary>
    /// Start seeds this with the camera's own rotation so the camera stays still before the first
    /// movement.
    /// </summary>
    private Quaternion targetRotation;
    public float cameraTurningRate = 5;
    public float explosionTime = 0.2f;

    void Awake()
    {
        cmotor = GetComponent<CharacterMotorC>();
    }

    // Use this for initialization
    void Start()
    {
        characterController = GetComponent<CharacterController>();
        // The Cocoon child holds the Animation and is the transform turned to face movement; it
        // must exist.
        playerTransform = transform.FindChild("Cocoon");
        targetRotation = cameraToInfluence.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // A time scale of 0 is treated as paused: no input, cooldown, movement or camera turning.
        if (Time.timeScale != 0)
        {
            //Timing
            if (currentBombCD > 0)
            {
                currentBombCD -= Time.deltaTime;
            }
            
            Vector3 movement;
            var device = InputManager.ActiveDevice;
            movement = new Vector3(device.Direction.X, 0, device.Direction.Y);

            // Holding the button calls PlaceBomb every frame; the cooldown limits how often bombs
            // appear.
            if (device.Action1)
            {
                PlaceBomb();
            }

            CommonMovementMethod(movement);
            //Camera Rotation
            cameraToInfluence.transform.rotation = Quaternion.RotateTowards(cameraToInfluence.transform.rotation, targetRotation, cameraTurningRate * Time.deltaTime);
        }
    }
    /// <summary>
    /// CommonMovement method, so it can be used for both device (Android/PC) and joystick (InControl)
    /// </summary>
    /// <param name="movement"></param>
    private void CommonMovementMethod(Vector3 movement)
    {
        //New align
        movement = transform.TransformDirection(movement);
        movement.y = 0;
        movement = movement.normalized;
        // Keeps only the dominant axis so the player moves along grid lines, without
        // renormalising: stick (0.6, 0.8) gives (0, 0, 0.8), a shorter step. Equal magnitudes zero
        // x.
        if (Mathf.Abs(movement.x) > Mathf.Abs(movement.z)) movement.z = 0;            
        else movement.x = 0;
        //Animation section
        if (movement.x != 0 || movement.z != 0)
        {
            playerTransform.GetComponent<Animation>().Play("Walk");
        }
        else
        {
            playerTransform.GetComponent<Animation>().Play("Idle");
        }
        //Character rotation
        float pitch = 10 * movement.z;
        // Forward input z = 0.8 gives pitch 8 and a camera target of 82 degrees; no input restores
        // 90.
        targetRotation = Quaternion.Euler(new Vector3(90 - pitch, 0, 0));

        // Called every frame, so the rotation coroutine restarts each frame with the latest
        // direction.
        FaceDirection(movement);
        characterController.Move(movement * moveSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Method for rotating player's transform
    /// </summary>
    /// <param name="direction"></param>
    public void FaceDirection(Vector3 direction)
    {        
        // Stopping by name only affects coroutines started by name, so the start call uses the
        // string form too.
        StopCoroutine("RotateCoroutine");//Stop current cotoutine in case of multiple push        
        StartCoroutine("RotateCoroutine", direction);//Start it again
    }

    /// <summary>
    /// Corutine that pass target direction and follow, until it in range
    /// </summary>
    /// <param name="direction"></param>
    /// <returns></returns>
    private IEnumerator RotateCoroutine(Vector3 direction)
    {        
        // A zero direction keeps the current facing, since LookRotation needs a non-zero vector.
        if (direction == Vector3.zero) yield break;//If zero - return
        Quaternion lookRotation = Quaternion.LookRotation(direction);

        // Each frame closes part of the gap (t = deltaTime * rotateSpeed, about 0.25 at 60 fps and
        // speed 15) and stops once the squared distance between direction and forward is at most
        // 0.2, about 26 degrees apart for unit vectors.
        do
        {
            playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, lookRotation, Time.deltaTime * rotateSpeed);
            yield return null;//Wait while it rotating

        } while( (direction - playerTransform.forward).sqrMagnitude > 0.2f);//Check vector to exit loop                        
    }

    private void Move(Vector2 deltaPosition)
    {
        Vector3 movement = (deltaPosition.y * Vector3.forward) + (deltaPosition.x * Vector3.right);
    }

    /// <summary>
    /// Calculate which cell is currently closest
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static Vector3 CalculateClosestCell(Vector3 obj)
    {
        // Casting to int truncates toward zero, so the 3x3 block around that point holds the
        // nearest integer x and z and the loop picks it. (2.7, 1, 3.2) has base (2, 3) and returns
        // (3, 1, 3). Strict less-than keeps the earlier index on a tie, so x = 2.5 goes to 2; y is
        // kept.
        Vector3[] cells = new Vector3[9];
        cells[0] = new Vector3(((int)obj.x) - 1, obj.y, ((int)obj.z) - 1);
        cells[1] = new Vector3(((int)obj.x) - 1, obj.y, ((int)obj.z));
        cells[2] = new Vector3(((int)obj.x) - 1, obj.y, ((int)obj.z) + 1);
        cells[3] = new Vector3(((int)obj.x), obj.y, ((int)obj.z) - 1);
        cells[4] = new Vector3(((int)obj.x), obj.y, ((int)obj.z));
        cells[5] = new Vector3(((int)obj.x), obj.y, ((int)obj.z) + 1);
        cells[6] = new Vector3(((int)obj.x) + 1, obj.y, ((int)obj.z) - 1);
        cells[7] = new Vector3(((int)obj.x) + 1, obj.y, ((int)obj.z));
        cells[8] = new Vector3(((int)obj.x) + 1, obj.y, ((int)obj.z) + 1);

        float minDist = Vector3.Distance(obj, cells[0]);
        int minIndex = 0;

        for (int i = 1; i < cells.Length; i++)
        {
            if (Vector3.Distance(obj, cells[i]) < minDist)
            {
                minDist = Vector3.Distance(obj, cells[i]);
                minIndex = i;
            }
        }

        return cells[minIndex];
    }
    /// <summary>
    /// Method for laying bomb
    /// </summary>
    public void PlaceBomb()
    {
        if (currentBombCD <= 0)
        {
            Vector3 obj = transform.position;
            // Bombs sit at height 1 whatever the player's height.
            obj.y = 1;
            obj = CalculateClosestCell(obj);
            LifeCycleScript bomb = (LifeCycleScript)Instantiate(TNTObject, obj, Quaternion.identity);
            bomb.radius = this.blowRadius;
            // Needs a PlayerBehaviour on this object whose levelManager carries a LevelGenerator.
            // InitMaze runs before the blow-up doubling below, while radius still holds the base
            // value.
            bomb.InitMaze(GetComponent<PlayerBehaviour>().levelManager.GetComponent<LevelGenerator>().GetMaze());            
            bomb.explosionTime = this.explosionTime;

            // A bomb lifetime of 3 seconds allows the next bomb after 1.5.
            currentBombCD = bomb.lifeTime / 2;
            if (blowUp) bomb.radius = blowRadius * 2;
            if (superBomb) bomb.SetSuperBoom(superBomb);
            
        }
    }
    public void SetBlowUp(bool flag)
    {
        blowUp = flag;
    }
    public void SetSuperBomb(bool flag)
    {
        superBomb = flag;
    }
}
