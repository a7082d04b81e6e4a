/*
 * Keeps one object alive across scene loads and, at Start, registers an ApplicationStateListener
 * through a static Java method, so foreground events from Java reach onForeground and can show a
 * comeback interstitial.
 */
using RenteNor.Android;
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Thread;
using UnityEngine;

namespace RenteNor.ad
{
  public class ReenterAd : SingletonMonoBehaviour<ReenterAd>
  {
    private ApplicationStateListener stateListener;

    public void Init()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
      DontDestroyOnLoad(gameObject);

      UnityMainThreadDispatcher.Instance.Enqueue(() =>
      {
      });

      UnityMainThreadDispatcher.Instance.Enqueue(() =>
      {
      });

      stateListener = new ApplicationStateListener();

      // Reading Instance makes AppConfig load from Resources at this point if it has not loaded
      // yet.
      AppConfig appConfig = AppConfig.Instance;

      AndroidJavaClass applicationClass = new AndroidJavaClass("cn.jalrorio.game.android.MyApplication");

      applicationClass.CallStatic("setStateListener", stateListener);
    }
  }
}
