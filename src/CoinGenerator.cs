using UnityEngine;
using System.Collections.Generic;

//Additional file that's describe position for Gold object
public class CoinGenerator : MonoBehaviour {

    public Transform[] plausibleLocations;
    public int coinsToSpawn;
    public Transform coinPrefab;
    List<Transform> placedObjects = new List<Transform>();

	// Use this for initialization
	void Start () {

        //Make initialization in Start
        for (int i = 0; i < Mathf.Min(plausibleLocations.Length, coinsToSpawn); i++)
        {
            bool isPlaceBusy = false;

            while(isPlaceBusy == false)
            {
                int index = Random.Range(0, plausibleLocations.Length);
                if (!placedObjects.Contains(plausibleLocations[index]))
                {
                    Instantiate(coinPrefab, plausibleLocations[index].position, Quaternion.identity);
                    isPlaceBusy = true;
                    placedObjects.Add(plausibleLocations[index]);
                }
            }
        }



	}

    // Update is called once per frame
    void Update () {
	
	}
}
