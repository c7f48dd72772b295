/*
 * Unity component that stores one buff kind and a float application time.
 */
using UnityEngine;
using UnityEngine.UI;


public class Buff : MonoBehaviour {
	public AvailableBuff buffName;
	public float buffApplicationTime;

	public enum AvailableBuff
	{
		blowUp,
		speedUp,
		Invincible,
		goldUp
	}

}
