// A plain stand-in for the web portal's SDK, not the SDK: no portal is reached. The host fills
// forgames and sets _isFinish, and navigate only logs where it would go.
using System.Collections.Generic;
using UnityEngine;

public class TORBELIO : Singleton<TORBELIO>
{
    public bool ADisPlaying, isGD, _isFinish;
    public static List<ForgamesItem> forgames = new List<ForgamesItem>();

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this);
    }

    public static void navigate(string sceneName, string buttonName, string gameId)
    {
        Debug.Log("TORBELIO.navigate: " + sceneName + " " + buttonName + " " + gameId);
    }
}
