// Stand-in for the Google Analytics plug-in's component: LogScreen prints the screen's name
// instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("[analytics] screen " + title);
    }
}
