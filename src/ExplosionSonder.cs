using UnityEngine;

public class ExplosionSonder : MonoBehaviour {
    // Use this for initialization
    void Start () {
	    // The explosion sound plays once on spawn, and only when sound is on at that moment.
	    if (GameManager.IsSoundOn())
        {
            GetComponent<AudioSource>().Play();   
        }	
    }

    // Update is called once per frame
    void Update () {
    }
	
}
