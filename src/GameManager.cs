using System.Collections.Generic;
using UnityEngine;

//This class in independent from the canvas!
public class GameManager : MonoBehaviour
{
    private int currentLevel = 0;
    public int levelsAvailable;
    public static Dictionary<int, float[]> timings = new Dictionary<int, float[]>();

    /// <summary>
    /// These flags are static, so they are shared by every scene, but they are not saved and reset
    /// to on at each launch.
    /// </summary>
    private static bool isMusicOn = true;
    private static bool isSoundOn = true;

    //Get state for music
    public static bool IsMusicOn()
    {
        return isMusicOn;
    }
    //Get state for sound
    public static bool IsSoundOn()
    {
        return isSoundOn;
    }

    public static void SetSound(bool flag)
    {
        isSoundOn = flag;
    }
    public static void SetMusic(bool flag)
    {
        isMusicOn = flag;
    }

    public void SwapMusicState()
    {
        isMusicOn = !isMusicOn;
    }

    public void SwapSoundState()
    {
        isSoundOn = !isSoundOn;
    }

    public void LoadNewGame()
    {
        Application.LoadLevel(1);
    }

    public void Start()
    {
        // Marks this object to survive scene loads, so a copy is added each time its scene loads
        // again.
        DontDestroyOnLoad(gameObject);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
