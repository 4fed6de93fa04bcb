/*
 * Calls the page-side BrowserMonitor plugin function at start. onVisibilitychange then takes a
 * state string: "hidden" freezes time and pauses audio, and "visible" restores them. Other
 * strings, and any call while an ad plays, change nothing.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class BrowserListening : MonoBehaviour
{

    [DllImport("__Internal", EntryPoint = "BrowserMonitor")]
    private static extern void BrowserMonitor();
    // Use this for initialization
    void Start()
    {
        BrowserMonitor();
    }

    public void onVisibilitychange(string state)
    {
        if (TORBELIO.Instance.ADisPlaying)
            return;
        if (state == "hidden")
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
        else if (state == "visible")
        {
            AudioListener.volume = 1;
            AudioListener.pause = false;
            Time.timeScale = 1;
        }
    }
}
