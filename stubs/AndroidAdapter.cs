// A plain stand-in for the bridge to the Android ad SDK, not the SDK: an interstitial opens and
// closes at once, and no ad or page is shown.
using System;
using UnityEngine;

public class AdapterListener
{
    public Action beforeShowAd, afterShowAd, rewardComplete, rewardDismissed;

    public AdapterListener setBeforeShowAd(Action action) { beforeShowAd = action; return this; }
    public AdapterListener setAfterShowAd(Action action) { afterShowAd = action; return this; }
    public AdapterListener setRewardComplete(Action action) { rewardComplete = action; return this; }
    public AdapterListener setewardDismissed(Action action) { rewardDismissed = action; return this; }
}

public class AndroidAdapter
{
    public static AndroidAdapter instance = new AndroidAdapter();

    public virtual void showInterstitial(AdapterListener listener)
    {
        Debug.Log("AndroidAdapter: an interstitial shows");
        listener.beforeShowAd?.Invoke();
        listener.afterShowAd?.Invoke();
    }

    public void jumpLeisureSubject()
    {
        Debug.Log("AndroidAdapter: the more-games page would open");
    }
}
