/*
 * Difficulty menu panel: shows the stored best time for each of three difficulties, mirrors
 * GameManager's static music and sound flags onto two pairs of icons, and stores the chosen
 * difficulty before loading scene 1. Activate shows either this panel or the main canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultySelect : MonoBehaviour
{

    public Text easyTimeText;
    public Text normalTimeText;
    public Text hardTimeText;
    public Canvas mainCanvas;
    public Texture2D soundOnTexture;
    public Texture2D soundOffTexture;
    public Texture2D musicOnTexture;
    public Texture2D musicOffTexture;
    public RawImage musicImage;
    public RawImage soundImage;
    public RawImage musicDSImage;
    public RawImage soundDSImage;

    // Use this for initialization
    void Start()
    {
        // Keys are D0BT, D1BT and D2BT; an unset key reads 0 and shows 0.00, and 12.345 shows
        // 12.35.
        easyTimeText.text = string.Format("{0:0.00}", PlayerPrefs.GetFloat("D" + 0 + "BT"));
        normalTimeText.text = string.Format("{0:0.00}", PlayerPrefs.GetFloat("D" + 1 + "BT"));
        hardTimeText.text = string.Format("{0:0.00}", PlayerPrefs.GetFloat("D" + 2 + "BT"));
        MusicChanged();
        SoundChanged();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameObject.active)
            {
                Activate(false);
            }
            else
            {
                Application.Quit();
            }
        }
    }

    public void Activate(bool flag)
    {
        gameObject.SetActive(flag);
        // One of this panel and the main canvas stays visible, never both.
        mainCanvas.gameObject.SetActive(!flag);
    }

    /// <summary>
    /// Only reads the flag; call it after music is toggled to refresh both icons.
    /// </summary>
    public void MusicChanged()
    {
        if (GameManager.IsMusicOn())
        {

            musicImage.texture = musicOnTexture;
            musicDSImage.texture = musicOnTexture;
        }
        else
        {
            musicImage.texture = musicOffTexture;
            musicDSImage.texture = musicOffTexture;
        }
    }
    public void SoundChanged()
    {
        if (GameManager.IsSoundOn())
        {
            soundImage.texture = soundOnTexture;
            soundDSImage.texture = soundOnTexture;
        }
        else
        {
            soundImage.texture = soundOffTexture;
            soundDSImage.texture = soundOffTexture;
        }
    }
    public void Startlevel(int difficulty)
    {
        // Saved before the load so the next scene can read it.
        PlayerPrefs.SetInt("Difficulty", difficulty);
        Application.LoadLevel(1);
    }
}
