/*
 * Runs the home menu. Start may show an interstitial, then either holds the game paused behind a
 * first-run privacy panel or goes straight to the menu. Accepting stores IsOnce = 1 and opens the
 * menu; declining quits. The menu shows a 2 s mask on the first visit of a session, Play loads the
 * saved level, and the sound button flips the shared SoundManager state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class R_UIManager : Singleton<R_UIManager>
{
    public Image soundBtn;
    public Sprite soundOff;
    public Sprite soundOn;
    public static int maskShownCount = 0;
    public GameObject mask;
    public GameObject PlayBtn;

    public GameObject CloseBtn;
    public GameObject yinsi;
    public GameObject Agree;


    /// <summary>
    /// These buttons are hidden while the privacy panel or the first-visit mask is up and shown
    /// again afterwards.
    /// </summary>
    public GameObject[] YinsiBtn;
    
    // Use this for initialization
    void Start()
    {
        // Buttons stay disabled until the ad finishes. The after-show callback also clears
        // isShowHomeAd, so the ad is not repeated on the next menu visit.
        if (GameDateManager.instance.isShowHomeAd)
        {
            foreach (Button btn in FindObjectsOfType<Button>())
            {
                btn.enabled = false;
            }
            AndroidAdapter.instance.showInterstitial(new AdapterListener()
                .setBeforeShowAd(() =>
                {
                    Time.timeScale = 0;
                })
                .setAfterShowAd(() =>
                {
                    Time.timeScale = 1;
                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = true;
                    }
                    GameDateManager.instance.isShowHomeAd = false;
                })
                .setRewardComplete(() =>
                {
                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = true;
                    }
                })
                .setewardDismissed(() =>
                {
                    foreach (Button btn in FindObjectsOfType<Button>())
                    {
                        btn.enabled = true;
                    }

                })
               );
            // This runs as soon as showInterstitial returns, not after the ad; the consent branch
            // below may set time back to 0.
            Time.timeScale = 1;
        }

        if (!PlayerPrefs.HasKey("IsOnce"))
        {
            // A missing key is treated as not yet agreed.
            PlayerPrefs.SetInt("IsOnce", 0);
        }
        if (PlayerPrefs.GetInt("IsOnce") == 0)
        {

            // On the first run, Agree is shown and Close hidden, and time stays at 0 until
            // AgreeThis.
            Time.timeScale = 0;
            yinsi.SetActive(true);
            Agree.SetActive(true);
            CloseBtn.SetActive(false);
            foreach (GameObject obj in YinsiBtn)
            {
                obj.SetActive(false);
            }
            
        }
        else
        {
            yinsi.SetActive(false);
            Agree.SetActive(false);
            CloseBtn.SetActive(true);
            foreach (GameObject obj in YinsiBtn)
            {
                obj.SetActive(true);
            }
            // timeScale must be 1 before ShowMenu, because HideMaskLater's WaitForSeconds uses
            // scaled time and would never finish at 0.
            Time.timeScale = 1;
            ShowMenu();
        }
    }

    private void ShowMenu()
    {
        // maskShownCount is static, so the 2 s mask plays only on the first menu visit in a session.
        // Later visits show Play at once.
        if (maskShownCount == 0)
        {
            mask.SetActive(true);
            PlayBtn.SetActive(false);
            StartCoroutine(HideMaskLater());
            foreach (GameObject obj in YinsiBtn)
            {
                obj.SetActive(false);
            }
            
        }
        else
        {
            PlayBtn.gameObject.SetActive(true);
            mask.SetActive(false);
            foreach (GameObject obj in YinsiBtn)
            {
                obj.SetActive(true);
            }
            
        }
    }


    IEnumerator HideMaskLater()
    {
        // Counted before the wait, so any ShowMenu call during the 2 s already takes the no-mask
        // branch.
        maskShownCount += 1;
        yield return new WaitForSeconds(2f);//时间等待代码
        mask.SetActive(false);
        PlayBtn.gameObject.SetActive(true);
        
        foreach (GameObject obj in YinsiBtn)
        {
            obj.SetActive(true);
        }
        
    }

    /// <summary>
    /// Re-opens the privacy text from the menu for reading only: Close replaces Agree and the menu
    /// buttons are hidden.
    /// </summary>
    public void yinsiShow()
    {
        yinsi.SetActive(true);
        Agree.SetActive(false);
        CloseBtn.SetActive(true);
        foreach (GameObject obj in YinsiBtn)
        {
            obj.SetActive(false);
        }
    }

    public void AgreeThis()
    {

        Time.timeScale = 1;
        // Persisting IsOnce = 1 skips the panel on every later launch.
        PlayerPrefs.SetInt("IsOnce", 1);
        yinsi.SetActive(false);
        Agree.SetActive(false);
        foreach (GameObject obj in YinsiBtn)
        {
            obj.SetActive(true);
        }
        ShowMenu();
    }

    public void NoAgreeThis()
    {
        Application.Quit();
    }

    public void MoreGame()
    {
        AndroidAdapter.instance.jumpLeisureSubject();
    }


    /// <summary>
    /// Restores only the menu buttons; yinsi and CloseBtn are left as they are.
    /// </summary>
    public void YinsiClose()
    {

        foreach (GameObject obj in YinsiBtn)
        {
            obj.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void StartBtn()
    {
        StartEvent();
    }

    private void StartEvent()
    {
        // Sets GameDateManager's isShowNextAd before loading, as LevelItem does.
        GameDateManager.instance.isShowNextAd = true;
        // Integer Random.Range excludes its upper bound, so the fallback picks index 2 to
        // sceneCountInBuildSettings−1.
        if (PlayerPrefs.GetInt("levellevel", 1) >= SceneManager.sceneCountInBuildSettings)
        {
            // Example: with 10 scenes, a saved 10 loads a random scene from 2 to 9, while a saved
            // 4 loads scene 4.
            SceneManager.LoadScene(Random.Range(2, SceneManager.sceneCountInBuildSettings));//场景
        }
        else
        {
            SceneManager.LoadScene(PlayerPrefs.GetInt("levellevel", 1));//场景
        }
    }



    public void OnSoundClick()
    {
        // Toggles the shared static flag, swaps the icon and mutes or unmutes the persistent
        // background source to match; SoundManager.bg must already be set.
        SoundManager.isSoundOff = !SoundManager.isSoundOff;
        if (!SoundManager.isSoundOff)
        {
            soundBtn.sprite = soundOn;
        }
        else
        {
            soundBtn.sprite = soundOff;
        }
        if (!SoundManager.isSoundOff)
        {
            SoundManager.bg.mute = false;
        }
        else
        {
            SoundManager.bg.mute = true;
        }
    }
}
