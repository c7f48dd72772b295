/*
 * A timed bomb. Start starts a coroutine that waits lifeTime, spawns sound and effect objects,
 * zeroes the grid cells the blast reaches in LevelGenerator.levelMap, then destroys the bomb
 * explosionTime later. From the explosion until that Destroy, Update calls Boom or SuperBoom every
 * frame to send "Blow" to objects in reach. InitMaze must run before the timer ends, because both
 * explosion paths index maze. SetSuperBoom picks the path, and SuperExplosion stores each ray's
 * reach in rf, rb, rl and rr for SuperBoom to read.
 */
using UnityEngine;
using System.Collections;

public class LifeCycleScript : MonoBehaviour 
{
	public Transform explosion;//set in editor

	public float lifeTime = 5f;//time
	public int radius = 1;//tiles to be destroyed
	private bool isMoving = false;
	private Vector3 moveDir;
	private bool isBoom = false;
	private int[,] maze;
	private bool isSuperBoom = false;
	/// <summary>
	/// Signed offsets of the last cell reached along +z, -z, -x and +x. Each stays 0 if the first
	/// neighbour is a 1, so SuperBoom then targets the bomb's own cell.
	/// </summary>
	private int rf = 0;
	private int rb = 0;
	private int rl = 0;
	private int rr = 0; 

	public Transform explosionSounder;
	public Explosion tntAfterEffect;
	public float explosionTime = .2f;

	void Start () 
	{
		StartCoroutine(Wait());		//timer
	}

	void Update()
	{
		if (isMoving) {
			// moveDir is not normalised, so its length is the speed in units per second, applied
			// along local axes.
			transform.Translate (moveDir * Time.deltaTime);		//movement
		}
		// This runs on every frame between the explosion and Destroy, so the same object can
		// receive Blow many times.
		if (isBoom) {	
			if (isSuperBoom) {
				SuperBoom ();
			} else {
				Boom ();
			}
		}
	}

	public void InitMaze(int[,] maze)
	{
		this.maze = maze;
	}

	public void SetSuperBoom(bool flag)
	{
		isSuperBoom = flag;
	}

	IEnumerator Wait () 
	{
		yield return new WaitForSeconds(lifeTime);
		// The flag is set before spawning so that Update starts the hit checks on the next frame.
		isBoom = true; 
		if (isSuperBoom) {
			SuperExplosion ();
		} else {
			SimpleExplosion ();
		}

		// The bomb lingers for explosionTime so the per-frame Boom or SuperBoom checks keep
		// running while the effects play.
		yield return new WaitForSeconds (explosionTime);


		Destroy (gameObject);
	}

	private void CheckSetExplosion(Vector3 direction, int multiplier, int radius)
	{
		// The recursion ends once multiplier passes radius; with radius 2, explosions can appear
		// only at offsets 1 and 2.
		if(multiplier > radius)
		{
			return;
		}
		Vector3 newPosition = transform.position + direction * multiplier;
		// The cell is found by truncating the position, and index 0 on either axis is excluded. A
		// cell of 1 blocks this cell and every cell beyond it on the ray.
		if(((int)newPosition.x > 0 && (int)newPosition.x < maze.GetLength(0) &&
			(int)newPosition.z > 0 && (int)newPosition.z < maze.GetLength(1)) && 
			maze[(int)newPosition.x, (int)newPosition.z] != 1)
		{
			Instantiate (explosion, newPosition, Quaternion.identity);
			// Only LevelGenerator.levelMap is zeroed; the local maze keeps its old value.
			LevelGenerator.levelMap[(int)newPosition.x, (int)newPosition.z] = 0;
			CheckSetExplosion (direction, multiplier + 1, radius);
		}
	}

	private void SimpleExplosion()
	{
		Instantiate (explosionSounder, transform.position, Quaternion.identity);
		Explosion effect = Instantiate (tntAfterEffect, transform.position, Quaternion.identity) as Explosion;
		effect.lifeTime = explosionTime;

		CheckSetExplosion (Vector3.forward, 1, radius);
		CheckSetExplosion (Vector3.back, 1, radius);
		CheckSetExplosion (Vector3.left, 1, radius);
		CheckSetExplosion (Vector3.right, 1, radius);
	}

	private void SuperExplosion()
	{
		// Rounding snaps the bomb to its nearest grid cell before walking outward.
		int x = Mathf.RoundToInt (transform.position.x);
		int z = Mathf.RoundToInt (transform.position.z);
		Instantiate (explosionSounder, transform.position, Quaternion.identity);
		Explosion effect = Instantiate (tntAfterEffect, transform.position, Quaternion.identity) as Explosion;
		effect.lifeTime = explosionTime;
		int dist = 1;
		// Each ray continues until a cell of 1; a cell of 2 gets an explosion and is zeroed, then
		// ends the ray. For example, +1 = 0 and +2 = 2 give explosions at +1 and +2, and rr = 2.
		while (maze[x+dist,z] != 1) 
		{
			rr = dist;

			Vector3 newPos = transform.position + new Vector3 (dist, 0,0);
			Explosion effect1 = Instantiate (tntAfterEffect, newPos, Quaternion.identity) as Explosion;
			effect1.lifeTime = explosionTime;
			Instantiate (explosion, newPos, Quaternion.identity);

			if (maze[x+dist,z] == 2) 
			{
				LevelGenerator.levelMap [x + dist, z] = 0;
				break;
			}
			++dist;
		}
		// This is the same walk with negative offsets, so rl ends at zero or below.
		dist = -1;
		while (maze[x+dist,z] != 1) 
		{
			rl = dist;
			Vector3 newPos = transform.position + new Vector3 (dist, 0,0);
			Explosion effect1 = Instantiate (tntAfterEffect, newPos, Quaternion.identity) as Explosion;
			effect1.lifeTime = explosionTime;
			Instantiate (explosion, newPos, Quaternion.identity);
			if (maze[x+dist,z] == 2) 
			{
				LevelGenerator.levelMap [x + dist, z] = 0;
				break;
			}
			--dist;
		}

		dist = 1;
		while (maze[x,z + dist] != 1) 
		{
			rf = dist;
			Vector3 newPos = transform.position + new Vector3 (0, 0, dist);
			Explosion effect1 = Instantiate (tntAfterEffect, newPos, Quaternion.identity) as Explosion;
			effect1.lifeTime = explosionTime;
			Instantiate (explosion, newPos, Quaternion.identity);
			if (maze[x,z + dist] == 2) 
			{
				LevelGenerator.levelMap [x, z+dist] = 0;
				break;
			}
			++dist;
		}
		dist = -1;
		while (maze[x,z + dist] != 1) 
		{
			rb = dist;
			Vector3 newPos = transform.position + new Vector3 (0, 0, dist);
			Explosion effect1 = Instantiate (tntAfterEffect, newPos, Quaternion.identity) as Explosion;
			effect1.lifeTime = explosionTime;
			Instantiate (explosion, newPos, Quaternion.identity);
			if (maze[x,z + dist] == 2) 
			{
				LevelGenerator.levelMap [x, z+dist] = 0;
				break;
			}
			--dist;
		}
	}

	private void Boom()
	{
		RaycastHit hit;
		// Each ray follows the bomb's local axes, and only the first collider hit counts, if it
		// lies within radius units.
		if (Physics.Raycast (transform.position, transform.TransformDirection (Vector3.forward), out hit)) 
		{
			float distance = hit.distance;
			if (distance <= radius) 
			{
				// Because of DontRequireReceiver, objects without a Blow method are skipped
				// silently.
				hit.transform.SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (Physics.Raycast (transform.position, transform.TransformDirection (Vector3.back), out hit)) 
		{
			float distance = hit.distance;
			if (distance <= radius) 
			{
				hit.transform.SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (Physics.Raycast (transform.position, transform.TransformDirection (Vector3.right), out hit)) 
		{
			float distance = hit.distance;
			if (distance <= radius) 
			{
				hit.transform.SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (Physics.Raycast (transform.position, transform.TransformDirection (Vector3.left), out hit)) 
		{
			float distance = hit.distance;
			if (distance <= radius) 
			{
				hit.transform.SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	private void SuperBoom()
	{
		int x = Mathf.RoundToInt (transform.position.x);
		int z = Mathf.RoundToInt (transform.position.z);
		// Blow goes only to the object in each ray's final cell of the object grid, skipping empty
		// cells.
		Transform[,] gOMap = LevelGenerator.GetGOMaze();
		if (gOMap [x + rr, z] != null) 
		{
			gOMap [x + rr, z].SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
		}
		if (gOMap [x + rl, z] != null) 
		{
			gOMap [x+rl, z].SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
		}
		if (gOMap [x, z + rf] != null) 
		{
			gOMap [x , z+rf].SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
		}
		if (gOMap [x, z + rb] != null) 
		{
			gOMap [x, z+rb].SendMessage ("Blow", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ThrowBomb(Vector3 direction)
	{
		// Nothing in this class resets isMoving, so the bomb keeps moving until it is destroyed.
		moveDir = direction;
		isMoving = true;
	}


}
