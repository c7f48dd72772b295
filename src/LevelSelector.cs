/*
 * Builds the level select grid one tab at a time from PlayerPrefs. UpdateTab clears the container
 * and, for each level index on the current tab, adds either a locked placeholder or a button
 * showing the level number, best time and a star rating against the timings LevelManager saved.
 * NextTab and PreviousTab shift the tab and rebuild. A button stores its level's scene offset as
 * currentLevel and loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
	public Canvas mainMenu;

	public Button nextButton;
	public Button prevButton;

	public RectTransform container;

	public RawImage fullStar;
	public RawImage emptyStar;

	public Button complishedLevel;
	public GameObject uncomplishedLevel;

	/// <summary>
	/// levelsOnTab is the page size and levelsAvailable the total count of levels; currentTab
	/// starts at 0.
	/// </summary>
	public int levelsOnTab;
	private int currentTab;
	public int levelsAvailable;

	void Start ()
	{
		UpdateTab ();
	}

	public void Activate ()
	{
		PlayerPrefs.SetInt ("currentLevel", 2);
		Application.LoadLevel (1);
	}

	void UpdateTab ()
	{
		nextButton.interactable = true;
		prevButton.interactable = true;
		foreach (Transform child in container.transform)
			Destroy (child.gameObject);
		// With 6 per tab and 10 levels, tab 1 shows indices 6 to 9 and disables Next because 2 * 6
		// >= 10.
		if ((currentTab + 1) * levelsOnTab >= levelsAvailable)
			nextButton.interactable = false;
		if (currentTab == 0)
			prevButton.interactable = false;	
		for (int i = currentTab * levelsOnTab; i < Mathf.Min(levelsAvailable, (currentTab + 1) * levelsOnTab) ; i++) {
			// CompleteLevel raises maxReachedLevel to the finished index plus one, so the level
			// after the last one completed is open.
			if (i <= PlayerPrefs.GetInt ("maxReachedLevel")) {
				Button instObj = Instantiate (complishedLevel);
				// k is a new variable each iteration, so every listener captures its own value;
				// the for-loop variable i is shared across iterations. i + 2 matches the offset
				// LevelManager subtracts from Application.loadedLevel.
				int k = i + 2;
				instObj.onClick.AddListener (() => {
					PlayerPrefs.SetInt ("currentLevel", k);
					Application.LoadLevel (1);});
				instObj.transform.SetParent (container.transform);
				foreach (Transform child in instObj.transform) {
					if (child.name == "LevelNum") {
						child.GetComponent<Text> ().text = "" + (i + 1);
					} else 
					{
						// A saved time of 0 means the level was never completed, shown as time 0
						// with three empty stars.
						if (PlayerPrefs.GetFloat ("Level " + i) != 0) {
							if (child.name == "TimeNum") {
									child.GetComponent<Text> ().text = string.Format("{0:0.00}", PlayerPrefs.GetFloat ("Level " + i));
							} 
							else if (child.name == "Stars") {
								float time = PlayerPrefs.GetFloat ("Level " + i);
								float[] timings = PlayerPrefsX.GetFloatArray ("Timings Level " + i);
								// With timings {30, 45, 60}, a time of 50 fails the first two
								// checks and passes the third, giving one full star and two empty
								// ones.
								if (time <= timings [0]) {
									for (int j = 0; j < 3; j++) {
										RawImage star = Instantiate (fullStar);
										star.transform.SetParent (child.transform);
									}
								} 
								else if (time <= timings [1]) {
									for (int j = 0; j < 2; j++) {
										RawImage star = Instantiate (fullStar);
										star.transform.SetParent (child.transform);
									}
									RawImage star1 = Instantiate (emptyStar);
									star1.transform.SetParent (child.transform);
								} 
								else if (time <= timings [2]) {
									for (int j = 0; j < 1; j++) {
										RawImage star = Instantiate (fullStar);
										star.transform.SetParent (child.transform);
									}
									for (int j = 0; j < 2; j++) {
										RawImage star = Instantiate (emptyStar);
										star.transform.SetParent (child.transform);
									}
								}
								else {
									for (int j = 0; j < 3; j++) {
										RawImage star = Instantiate (emptyStar);
										star.transform.SetParent (child.transform);
									}
								}
							}
						} else {
							if (child.name == "TimeNum") {
								child.GetComponent<Text> ().text = "" + 0;
							}
							else if (child.name == "Stars") {
								for (int j = 0; j < 3; j++) {
									RawImage star = Instantiate (emptyStar);
									star.transform.SetParent (child.transform);
								}
							}
						}
					}
				}
			}
			else {
				GameObject instObj = Instantiate (uncomplishedLevel);
				instObj.transform.SetParent (container.transform);
			}
		}
	}

	public void NextTab ()
	{
		currentTab++;
		UpdateTab ();
	}

	public void PreviousTab ()
	{
		currentTab--;
		UpdateTab ();
	}

	public void BackToMainMenu ()
	{
		mainMenu.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
}
