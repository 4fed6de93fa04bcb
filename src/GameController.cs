using UnityEngine;

/// <summary>
/// Starts the run of a level scene, after the ad flagged by the level pick, and ends it on a loss.
/// </summary>
public class GameController : MonoBehaviour
{
    public static bool startGame, finishGameLose;

    void Start()
    {
        finishGameLose = false;
        if (GameDateManager.instance.isShowNextAd)
        {
            GameDateManager.instance.isShowNextAd = false;
            AndroidAdapter.instance.showInterstitial(new AdapterListener()
                .setBeforeShowAd(() =>
                {
                    Time.timeScale = 0;
                })
                .setAfterShowAd(() =>
                {
                    Time.timeScale = 1;
                })
               );
        }
        startGame = true;
    }

    void Update()
    {
        // Ending the run stops the stall check from raising a new interstitial every frame.
        if (finishGameLose)
        {
            startGame = false;
        }
    }
}
