using UnityEngine;

//Background music and effect sounds of a level
public class LevelBackgroundAudio : MonoBehaviour
{
	public AudioSource music;
	// A source of its own, so an effect still sounds when the music is muted right after it.
	public AudioSource effects;
	// 0 buff picked up, 1 level complete, 2 game over
	public AudioClip[] sounds;

	// The music follows the switch in GameManager.
	void Update ()
	{
		if (GameManager.IsMusicOn () && !music.isPlaying)
			music.Play ();
		else if (!GameManager.IsMusicOn () && music.isPlaying)
			music.Stop ();
	}

	public void PlaySound (int index)
	{
		if (GameManager.IsSoundOn ())
			effects.PlayOneShot (sounds [index]);
	}
}
