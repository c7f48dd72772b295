/*
 * Moves an enemy straight ahead at constant speed and, on any collision, snaps it to the nearest
 * grid cell, squares its heading to a multiple of 90 degrees and turns toward an open side read
 * from LevelGenerator.levelMap. Entering a Trap trigger destroys the trap and kills the enemy
 * once, reporting the kill to LevelManager.
 */
using UnityEngine;
using System.Collections;

//File to describe enemy AI            
    public class EnemyAI : MonoBehaviour
    {
        public float enemySpeed = 1.0f;
        private float timer = 0;
        private int direction;
        private bool isDying = false;

        // Use this for initialization
        void Start()
        {        

        }

        // Update is called once per frame
        void Update()
        {
            // Translate works in local space, so the enemy travels along its own facing.
            transform.Translate(Vector3.forward * Time.deltaTime * enemySpeed);
            timer += Time.deltaTime;
        }

        void OnTriggerEnter(Collider other)
        {
            //if the enemy collides with the cell, which filled with fire, it is going to blow
            if (other.transform.tag == "Trap")
            {
                Destroy(other.gameObject);
                Blow();
            }
        
        }
        void OnCollisionEnter(Collision other)
        {
            // y is set to 1 for the snap and restored afterwards, so only x and z move to the cell
            // centre.
            Vector3 obj = transform.position;
            obj.y = 1;
            obj = BombeeController.CalculateClosestCell(obj);
            obj.y = transform.position.y;
            transform.position = obj;

            System.Random rand = new System.Random();

            if (transform.eulerAngles.y % 90 != 0)
            {
                // An angle of 93.7 gives 93.7 / 90 = 1.04, rounded to 1, so 90. Math.Round sends
                // halves to even, so 135 becomes 180 and 45 becomes 0.
                float newAngle = (float) System.Math.Round(transform.eulerAngles.y / 90) * 90;
                transform.eulerAngles = new Vector3(0, newAngle, 0);
            }

            Vector3 left = BombeeController.CalculateClosestCell(transform.position + transform.TransformDirection(Vector3.left));
            Vector3 right = BombeeController.CalculateClosestCell(transform.position + transform.TransformDirection(Vector3.right));
            
            // Indexed [x, z]; 0 means open and any other value blocks.
            int[,] level = LevelGenerator.levelMap;

            // Forward is not checked: a collision turns the enemy at random when both sides are
            // open, to the open side when one is, else back.
            if (level[(int)left.x, (int)left.z] == 0 && level[(int)right.x, (int)right.z] == 0)
            {
                if (rand.Next() % 2 == 0)
                {
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 90, 0);
                }
                else
                {
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y - 90, 0);
                }
            }
            else if (level[(int)left.x, (int)left.z] == 0)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y - 90, 0);
            }
            else if (level[(int)right.x, (int)right.z] == 0)
            {
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y + 90, 0);
            }
            else
            {
                //Both left and right sides are a wall
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y - 180, 0);
            }

        }
        void Blow()
        {
            // Several trap hits before destruction count as one kill.
            if (isDying) return;
            isDying = true;

            gameObject.GetComponentInChildren<Animation>().Play("Death");
            LevelManager.ZombieSlain();
            // The 0.8 second delay lets the Death animation play before removal.
            StartCoroutine(Die(0.8f));            
        }
        IEnumerator Die(float time)
        {
            yield return new WaitForSeconds(time);
            Destroy(gameObject);
        }
    }   
