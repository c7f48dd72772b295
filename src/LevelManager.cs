/*
 * Runs one level's play session. Start reads the difficulty and saved coin total from PlayerPrefs
 * and derives the mob spawn schedule. Update advances the timer and spawns a mob through
 * LevelGenerator each time the timer passes a moving threshold. The static ZombieSlain reveals the
 * exit once every generated zombie is down. GameOver and CompleteLevel freeze time, show their
 * menu and mute music after remembering its setting, and ReplayLevel, QuitToMenu and NextLevel
 * restore it before fading out through LoadLevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	public enum LevelState
	{
		Playing,
		Complete,
		GameOver
	}

	/// <summary>
	/// Star thresholds in seconds, saved in Start under this level's index so LevelSelector can
	/// rate the stored best time against them.
	/// </summary>
	public float[] timings;

	public Canvas menu;
	public Canvas levComplMenu;
	public Canvas gameOverMenu;
	public Text timerText;
	public Text coinsText;
	public Text bonusCoinsText;
	public Text zombiesSlainText;
	public Text newHighscore;
	public Text feText;
	public GoogleAnalyticsV3 analyzer;

	public Transform lvlExit;
	static Text findExitText;

	/// <summary>
	/// First spawn time in seconds and the gap between later spawns; Start replaces both using the
	/// difficulty.
	/// </summary>
	int currentBarier = 100;
	int currentDeltaSpawn = 60;

	public Transform player;
	private float currentTime;
	private int coinsGained;

	public UnityEngine.UI.RawImage musicImage;
	public UnityEngine.UI.RawImage soundImage;
	public Texture2D musicOnTexture;
	public Texture2D musicOffTexture;
	public Texture2D soundOnTexture;
	public Texture2D soundOffTexture;

	private LevelState state;

	private int difficulty;
	public LevelBackgroundAudio soundManager;

	/// <summary>
	/// Static copies of lvlExit and feText, set in Start, let the static ZombieSlain reach the exit
	/// and its hint text.
	/// </summary>
	static Transform levelExit = null;
	public static int zombiesGenerated;
	static int zombiesSlained;
	// Use this for initialization
	void Start ()
	{
		analyzer.LogScreen("Game_Scene");
		difficulty = PlayerPrefs.GetInt ("Difficulty");
		// With difficulty 1 the spawn gap becomes 60 / 2 = 30 seconds and the first spawn comes at
		// 200 seconds.
		currentDeltaSpawn = currentDeltaSpawn / (difficulty + 1);
		currentBarier = 100 + 100 * difficulty;
		coinsGained = PlayerPrefs.GetInt ("coinsGained");
		coinsText.text = string.Empty + coinsGained;
		state = LevelState.Playing;
		PlayerPrefsX.SetFloatArray ("Timings Level " + (Application.loadedLevel - 2), timings);
		zombiesSlained = 0;
		levelExit = lvlExit;
		findExitText = feText;
		MusicChanged ();
		SoundChanged ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		currentTime += Time.deltaTime;
		timerText.text = string.Format("{0:0.00}", currentTime);

		// After each spawn the threshold moves on by the current gap, which then shrinks by 5 - 2
		// * difficulty while above 10; with difficulty 1, spawns fall at 200, 230 and 257 seconds.
		if (currentTime - currentBarier >= 0) {
			Vector2 playerPos = new Vector2(player.position.x, player.position.z);
			GetComponent<LevelGenerator>().SpawnMob(1, 5, playerPos);
			currentBarier += currentDeltaSpawn;

			if (currentDeltaSpawn > 10) 
			{
				currentDeltaSpawn -= 5 - 2 * difficulty;
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			PauseMenu ();	
		}

		zombiesSlainText.text = " " + zombiesSlained + " / " + zombiesGenerated;

	}

	public void PauseMenu ()
	{
		Time.timeScale = 0;
		menu.gameObject.SetActive (true);
	}

	public void ContinueLevel ()
	{
		menu.gameObject.SetActive (false);
		Time.timeScale = 1;
	}

	public static void ZombieSlain() 
	{
		zombiesSlained++;
		// Uses >= so that kills past the generated total keep the exit shown.
		if (zombiesSlained >= zombiesGenerated) {
			levelExit.gameObject.SetActive (true);
			findExitText.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Music setting saved by GameOver or CompleteLevel before muting, restored when leaving the
	/// level.
	/// </summary>
	private bool musicState;

	public void ReplayLevel ()
	{
		Time.timeScale = 1;
		// Only a game over or a completed level muted the music; leaving from the pause menu keeps it.
		if (state != LevelState.Playing)
			GameManager.SetMusic (musicState);
		MusicChanged ();
		GetComponent<AdsManager> ().ShowFullScreenAd ();
		StartCoroutine (LoadLevel (Application.loadedLevel));
	}

	public void QuitToMenu ()
	{
		Time.timeScale = 1;
		if (state != LevelState.Playing)
			GameManager.SetMusic (musicState);
		MusicChanged ();
		GetComponent<AdsManager> ().ShowFullScreenAd ();
		StartCoroutine (LoadLevel (0));
	}

	public void GameOver ()
	{
		// Repeated calls return early, so musicState is not overwritten with the already muted
		// setting.
		if (state == LevelState.GameOver)
			return;
		state = LevelState.GameOver;
		soundManager.PlaySound (2);
		Time.timeScale = 0;
		gameOverMenu.gameObject.SetActive (true);
		musicState = GameManager.IsMusicOn ();
		GameManager.SetMusic (false);
		MusicChanged ();
	}

	public void CompleteLevel ()
	{
		if (state == LevelState.Complete)
			return;
		levComplMenu.gameObject.SetActive (true);
		state = LevelState.Complete;
		soundManager.PlaySound (1);
		Time.timeScale = 0;
		float complishTime = PlayerPrefs.GetFloat ("D" + difficulty + "BT");
		bonusCoinsText.text = string.Format("{0:0.00}", currentTime);

		// PlayerPrefs.GetFloat returns 0 for a missing key, so 0 counts as no record; this best
		// time is kept per difficulty.
		if (complishTime > currentTime || complishTime == 0) {
			newHighscore.gameObject.SetActive (true);
			PlayerPrefs.SetFloat ("D" + difficulty + "BT", currentTime);
		}
		else
			newHighscore.gameObject.SetActive (false);
		// The level's own best time and the next level unlocked, under the index LevelSelector reads.
		int level = Application.loadedLevel - 2;
		float levelTime = PlayerPrefs.GetFloat ("Level " + level);
		if (levelTime > currentTime || levelTime == 0)
			PlayerPrefs.SetFloat ("Level " + level, currentTime);
		if (PlayerPrefs.GetInt ("maxReachedLevel") < level + 1)
			PlayerPrefs.SetInt ("maxReachedLevel", level + 1);
		musicState = GameManager.IsMusicOn ();
		GameManager.SetMusic (false);
		MusicChanged ();
	}

	public void NextLevel ()
	{
		// Stores the next scene index as currentLevel and loads scene 1 rather than that scene
		// directly.
		PlayerPrefs.SetInt ("currentLevel", Application.loadedLevel + 1);
		Time.timeScale = 1;
		GameManager.SetMusic (musicState);
		MusicChanged ();
		GetComponent<AdsManager> ().ShowFullScreenAd ();
		StartCoroutine (LoadLevel (1));
	}

	public void CoinGained ()
	{
		coinsGained++;
		coinsText.text = string.Empty + coinsGained;
		// The total is saved on each coin, so Start in the next level resumes from it.
		PlayerPrefs.SetInt ("coinsGained", coinsGained);
	}

	IEnumerator LoadLevel (int levelID)
	{
		float fadeTime = gameObject.GetComponent<Fading> ().BeginFade (1);
		// WaitForSeconds uses scaled time, so callers set Time.timeScale back to 1 first; at 0
		// this wait would not finish.
		yield return new WaitForSeconds (fadeTime);
		Application.LoadLevel (levelID);
	}

	/// <summary>
	/// Sets the music icon from GameManager's current setting; called after each change to that
	/// setting.
	/// </summary>
	public void MusicChanged ()
	{
		if (GameManager.IsMusicOn ())
			musicImage.texture = musicOnTexture;
		else
			musicImage.texture = musicOffTexture;
	}

	public void SoundChanged ()
	{
		if (GameManager.IsSoundOn ())
			soundImage.texture = soundOnTexture;
		else
			soundImage.texture = soundOffTexture;
	}
}
