/*
 * Receives callbacks for the Java interface named in its constructor and, when the app returns to
 * the foreground, shows an interstitial under the "Comeback" key if one is ready.
 */
using RenteNor.ad;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Thread;
using RenteNor.Tracking;
using UnityEngine;

namespace RenteNor.Android
{
  public class ApplicationStateListener : AndroidJavaProxy
  {
    public ApplicationStateListener() : base("cn.jalrorio.game.android.ApplicationStateListener")
    {
    }

    public void onForeground()
    {
      // The proxy method is called from the Java side, so the ad check and show are queued to run
      // on Unity's main thread.
      UnityMainThreadDispatcher.Instance.Enqueue(() =>
      {
        if (AdManager.Instance.canShowInterstitialAd())
        {
          AdManager.Instance.ShowInterstitialWithKey(new AdShowListener(), "Comeback");
        }
      });
    }
  }
}
