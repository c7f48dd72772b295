using UnityEngine;

//Additional file that's describe explosion appearance
public class Explosion : MonoBehaviour
{
    public float lifeTime = 0.1F; 
	// Update is called once per frame
	void Update () {
        // The object destroys itself once its lifetime has counted down to zero.
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            //Remove
            Destroy(gameObject);
        }
	}
}
