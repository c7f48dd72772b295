using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Ghost, which will NOT walk through walls!
public class Ghost : MonoBehaviour {
    public float enemySpeed = 1.0f;
    private int direction;
    private Vector2 previousCell = new Vector2();
    private Vector2 nextCell = new Vector2();
    private float radius = 1.0f;
    private System.Random rand = new System.Random();
	// Update is called once per frame
	void Update () {

        //First, move ghost to target
        var step = enemySpeed * Time.deltaTime;
        // The ghost moves toward nextCell and picks a new target only when it lands exactly on it.
        // Each step is clamped so it cannot overshoot.
        transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(nextCell.x, this.transform.position.y, nextCell.y), step);

        //Then, check if ghost stands exactly on the new target to
        Vector2 current = new Vector2(this.transform.position.x, this.transform.position.z);
        if (current == nextCell)
        {
            previousCell = nextCell;
            ChooseNextCell();
        }
        
	}

    void Start()
    {
        this.ChooseNextCell();
    }
    
    void ChooseNextCell()
    {  
     
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        forward = transform.position + forward;
        Vector3 left = transform.TransformDirection(Vector3.left);
        left = transform.position + left;
        Vector3 right = transform.TransformDirection(Vector3.right);
        right = transform.position + right;

        int[,] level = LevelGenerator.levelMap;
        //Check for walls
        bool isForwardFree = !(level[Mathf.RoundToInt(forward.x), Mathf.RoundToInt(forward.z)] == 1);
        bool isRightFree = !(level[Mathf.RoundToInt(right.x), Mathf.RoundToInt(right.z)] == 1);
        bool isLeftFree = !(level[Mathf.RoundToInt(left.x), Mathf.RoundToInt(left.z)] == 1);
               
        //If forward route is blocked - turn to a free side, or back
        if (!isForwardFree)
        {
            //If some route is free - go there
            if (isLeftFree)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y - 90, 0);
                nextCell = new Vector2(left.x, left.z);
            }
            else if (isRightFree)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 90, 0);
                nextCell = new Vector2(right.x, right.z);
            }                
            else
            {
                Vector3 back = transform.TransformDirection(Vector3.back);
                back = transform.position + back;
                if (level[Mathf.RoundToInt(back.x), Mathf.RoundToInt(back.z)] == 1)
                {
                    // With walls on all four sides nextCell is not changed, so the ghost stays on
                    // its cell until something changes.
                    return;
                }
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 180, 0);
                nextCell = new Vector2(back.x, back.z);
            }
                
            return;
        }

        //If left route is free - select route randomly among left, right or forward
        if (isLeftFree) 
        {
            // There is a 30% chance to turn left. Otherwise, if right is also free, 30% of the
            // rest go right. If right is not free, the ghost goes forward.
            if (rand.NextDouble() <= 0.3)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y - 90, 0);
                nextCell = new Vector2(left.x, left.z);
            }
            else if (isRightFree)
            {
                //Choose remain direction randomly
                if (rand.NextDouble() <= 0.3)
                {
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 90, 0);
                    nextCell = new Vector2(right.x, right.z);
                }
                else
                {
                    nextCell = new Vector2(forward.x, forward.z);
                }
                   
            }
            else
            {
                nextCell = new Vector2(forward.x, forward.z);
            }

        }
        else if (isRightFree)
        {
            if (rand.NextDouble() <= 0.3)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 90, 0);
                nextCell = new Vector2(right.x, right.z);
            }
            else
            {
                nextCell = new Vector2(forward.x, forward.z);
            }
        }
        else
        {
            nextCell = new Vector2(forward.x, forward.z);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Trap")
        {            
            // Unlike EnemyAI, the trap is not destroyed and there is no guard against a second
            // call.
            Blow();            
        }
    }	
    void OnCollisionEnter(Collision other)
    {        
    }
    void Blow()
    {
        gameObject.GetComponentInChildren<Animation>().Play("Death");
        StartCoroutine(Die(0.8f));
    }
    IEnumerator Die(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
