/*
 * Downloads a remote JSON group of game configs, picks one entry for this user and hands it to
 * listeners. Init stores the URL and callbacks and starts StartLoad on the given MonoBehaviour,
 * which retries loadConfig every five seconds until a download parses and then raises
 * OnConfigLoadedEvent. loadConfig can pass the JSON through an optional third-party loader before
 * choosing a config by user label and saving that label to PlayerPrefs. Until a config is chosen,
 * GetConfig hands out a new default T.
 */
using System;
using System.Collections;
using RenteNor.Utils;
using UnityEngine;
using RenteNor.Encrypt;
using UnityEngine.Networking;


namespace RenteNor.Config
{
  public class ConfigManager<T> where T : IGameConfig, new()
  {
    private static ConfigManager<T> instance;

    public event Action<T> OnConfigLoadedEvent;
    public event Action onConfigFailedEvent;

    // Singleton
    public static ConfigManager<T> Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new ConfigManager<T>();
        }

        return instance;
      }
    }

    private T config;
    private GameConfigGroup<T> _configGroup;
    private string remoteURL;
    private bool configLoaded = false;

    private ThirdPartyConfigLoader _configLoader;
    private MonoBehaviour monoBehaviour;

    private ConfigManager()
    {
    }

    /// <summary>
    /// Each call adds its callbacks to the events and starts a new load coroutine on monoBehaviour,
    /// which must stay active for the load to finish.
    /// </summary>
    public void Init(MonoBehaviour monoBehaviour, string remoteURL, Action<T> onConfigLoaded,
      Action onConfigFailed = null, ThirdPartyConfigLoader thirdPartyConfigLoader = null)
    {
      this.monoBehaviour = monoBehaviour;
      this.remoteURL = remoteURL;

      this._configLoader = thirdPartyConfigLoader;

      OnConfigLoadedEvent += onConfigLoaded;
      if (onConfigFailed != null)
      {
        this.onConfigFailedEvent += onConfigFailed;
      }

      monoBehaviour.StartCoroutine(StartLoad());
    }

    IEnumerator StartLoad()
    {
      // Retries without limit: each failed download or parse fires onConfigFailedEvent, then waits
      // five seconds before the next try.
      while (!configLoaded)
      {
        yield return loadConfig();
        if (configLoaded) break;
        yield return new WaitForSeconds(5);
      }

      if (OnConfigLoadedEvent != null && config != null)
      {
        OnConfigLoadedEvent(config);
      }
    }

    private void onFail()
    {
      if (onConfigFailedEvent != null)
      {
        onConfigFailedEvent();
      }
    }

    IEnumerator loadConfig()
    {
      string downloadedConfigJSON = null;
      // remoteURL is a format string where {0} receives the app version and {1} the current Unix
      // time in milliseconds, e.g. "{0}?t={1}" becomes "1.2?t=123", so each request URL differs.
      string versionUrl = String.Format(remoteURL, Application.version, DateTimeOffset.Now.ToUnixTimeMilliseconds());

      using WWW www = new WWW(versionUrl);

      Debug.Log("config url:" + versionUrl);
      yield return www;

      if (!string.IsNullOrEmpty(www.error))
      {
        configLoaded = false;
        onFail();
        yield break;
      }
      else
      {
        // Set before parsing; the catch below resets it, so a malformed body also counts as a
        // failed attempt and is retried.
        configLoaded = true;
      }

      downloadedConfigJSON = www.text;

      Debug.Log(www.text);
      try
      {
        _configGroup = JsonUtility.FromJson<GameConfigGroup<T>>(downloadedConfigJSON);
      }
      catch (Exception e)
      {
        configLoaded = false;
        onFail();
        Debug.LogException(e);
        yield break;
      }

      // When the group enables it, the third-party loader receives the downloaded JSON and the
      // group's timeout, and its result replaces the JSON, which is then parsed again.
      if (_configLoader != null && _configGroup.enableConfigLoader)
      {
        yield return _configLoader.loadConfig(downloadedConfigJSON, _configGroup.configLoaderTimeout);
        downloadedConfigJSON = _configLoader.getConfig();
        _configGroup = JsonUtility.FromJson<GameConfigGroup<T>>(downloadedConfigJSON);
      }

      string userLabel = GameUtils.GetUserLabel();

      Debug.Log("UserLabel:" + userLabel);

      // The device label picks the config, then is replaced by that config's own label, which is
      // what gets stored under "userLabel"; e.g. an unmatched label resolved by ratio to a "UserB"
      // entry stores "UserB".
      config = _configGroup.GetConfigByLabel(userLabel);
      userLabel = config.getUserLabel();

      PlayerPrefs.SetString("userLabel", userLabel);

      Debug.Log("UserLabel:" + userLabel);

      yield return 0;
    }

    /// <summary>
    /// Before a load succeeds, each call returns a fresh default T rather than a shared instance.
    /// </summary>
    public T GetConfig()
    {
      if (config == null)
      {
        return new T();
      }

      return config;
    }
  }
}
