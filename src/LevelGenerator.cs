using UnityEngine;
using System.Collections.Generic;

//Builds the maze of the level and spawns its enemies
public class LevelGenerator : MonoBehaviour
{
	// Odd sizes, so the maze has a wall border and free cells on every odd x and z.
	public int width = 15;
	public int height = 15;
	// Chance that an inner wall between two free cells becomes a destructible block.
	public float blockChance = 0.3f;
	public Transform wallPrefab;
	public Transform blockPrefab;
	public Transform zombiePrefab;
	public Transform ghostPrefab;
	public Transform mazeParent;
	public int zombiesToSpawn = 3;
	public int ghostsToSpawn = 1;
	public int mobDistance = 5;

	// Indexed [x, z]: 0 free, 1 wall, 2 block. Cell (x, z) stands at world position (x, 1, z).
	public static int[,] levelMap;
	static Transform[,] goMaze;

	// The maze is built in Awake, so every other script's Start can read it.
	void Awake ()
	{
		levelMap = new int[width, height];
		goMaze = new Transform[width, height];
		for (int x = 0; x < width; x++)
			for (int z = 0; z < height; z++)
				levelMap [x, z] = 1;

		// Random depth-first walk over the odd cells, carving the wall between two of them.
		Stack<Vector2> path = new Stack<Vector2> ();
		levelMap [1, 1] = 0;
		path.Push (new Vector2 (1, 1));
		int[] dx = { 0, 2, 0, -2 };
		int[] dz = { 2, 0, -2, 0 };
		while (path.Count > 0) {
			Vector2 cell = path.Peek ();
			List<int> ways = new List<int> ();
			for (int i = 0; i < 4; i++) {
				int nx = (int)cell.x + dx [i], nz = (int)cell.y + dz [i];
				if (nx > 0 && nx < width - 1 && nz > 0 && nz < height - 1 && levelMap [nx, nz] == 1)
					ways.Add (i);
			}
			if (ways.Count == 0) {
				path.Pop ();
				continue;
			}
			int way = ways [Random.Range (0, ways.Count)];
			levelMap [(int)cell.x + dx [way] / 2, (int)cell.y + dz [way] / 2] = 0;
			levelMap [(int)cell.x + dx [way], (int)cell.y + dz [way]] = 0;
			path.Push (new Vector2 (cell.x + dx [way], cell.y + dz [way]));
		}

		// Inner walls standing between two free cells may become blocks.
		for (int x = 1; x < width - 1; x++)
			for (int z = 1; z < height - 1; z++)
				if (levelMap [x, z] == 1 && ((levelMap [x - 1, z] == 0 && levelMap [x + 1, z] == 0) || (levelMap [x, z - 1] == 0 && levelMap [x, z + 1] == 0)) && Random.value < blockChance)
					levelMap [x, z] = 2;

		for (int x = 0; x < width; x++) {
			for (int z = 0; z < height; z++) {
				if (levelMap [x, z] == 0)
					continue;
				Transform prefab = levelMap [x, z] == 1 ? wallPrefab : blockPrefab;
				goMaze [x, z] = (Transform)Instantiate (prefab, new Vector3 (x, 1, z), Quaternion.identity);
				goMaze [x, z].parent = mazeParent;
			}
		}
	}

	void Start ()
	{
		LevelManager.zombiesGenerated = 0;
		Transform player = GetComponent<LevelManager> ().player;
		Vector2 playerPos = new Vector2 (player.position.x, player.position.z);
		SpawnMob (zombiesToSpawn, mobDistance, playerPos);
		// Ghosts are not counted: only EnemyAI reports a kill.
		foreach (Vector2 cell in FreeCells (ghostsToSpawn, mobDistance, playerPos))
			Instantiate (ghostPrefab, new Vector3 (cell.x, 1, cell.y), Quaternion.identity);
	}

	public int[,] GetMaze ()
	{
		return levelMap;
	}

	public static Transform[,] GetGOMaze ()
	{
		return goMaze;
	}

	public void SpawnMob (int count, int minDistance, Vector2 playerPos)
	{
		foreach (Vector2 cell in FreeCells (count, minDistance, playerPos)) {
			Instantiate (zombiePrefab, new Vector3 (cell.x, 1, cell.y), Quaternion.identity);
			LevelManager.zombiesGenerated++;
		}
	}

	// Up to count different random free cells at least minDistance cells from playerPos.
	List<Vector2> FreeCells (int count, int minDistance, Vector2 playerPos)
	{
		List<Vector2> cells = new List<Vector2> ();
		for (int x = 0; x < width; x++)
			for (int z = 0; z < height; z++)
				if (levelMap [x, z] == 0 && Vector2.Distance (new Vector2 (x, z), playerPos) >= minDistance)
					cells.Add (new Vector2 (x, z));
		List<Vector2> chosen = new List<Vector2> ();
		while (chosen.Count < count && cells.Count > 0) {
			int index = Random.Range (0, cells.Count);
			chosen.Add (cells [index]);
			cells.RemoveAt (index);
		}
		return chosen;
	}
}
