/*
 * Holds the app's build settings read from a JSON text asset, plus per-language entries chosen by
 * device language. Instance parses the asset on first access and keeps that one object, while lang
 * and GetLocalizedConfig pick the LocalizedConfig that matches the current system language.
 */
using System;
using UnityEngine;

namespace RenteNor.BuildTools.Config
{
  [Serializable]
  public class LocalizedConfig
  {
    public string lang;
    public string configURL;
    public string logo;
    public string iosLangName;
    public string applicationName;
    public string talkingDataKey;
  }

  [Serializable]
  public class AppConfig
  {
    public string applicationID;

    public string applicationName;

    public string version;

    public string buildNumber;

    public string[] ads;

    public string[] subAds;

    public string target;

    public bool showAdWhenAvailable;

    public string appFlyersKey = "";

    public string trackingIOKey = "";

    public string appleAppID = "";

    public string predefinedSymbols = "";

    public string iosFrameworks = "";

    public LocalizedConfig[] localizedConfigs;


    /// <summary>
    /// All three Chinese system language values map to "cn"; any other language maps to "en".
    /// </summary>
    public string lang
    {
      get
      {
        string lang = "en";

        if (Application.systemLanguage == SystemLanguage.Chinese ||
            Application.systemLanguage == SystemLanguage.ChineseSimplified ||
            Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
          lang = "cn";
        }

        return lang;
      }
    }

    public LocalizedConfig GetLocalizedConfig()
    {
      return GetLocalizedConfig(this.lang);
    }

    /// <summary>
    /// Returns the first entry whose lang equals langName exactly, and falls back to the first
    /// entry when none matches, so localizedConfigs must hold at least one item; e.g. a German
    /// device asks for "en", and if only a "cn" entry exists, that entry is returned.
    /// </summary>
    public LocalizedConfig GetLocalizedConfig(string langName)
    {
      for (int i = 0; i < localizedConfigs.Length; i++)
      {
        LocalizedConfig localizedConfig = localizedConfigs[i];

        if (localizedConfig.lang.Equals(langName))
        {
          return localizedConfig;
        }
      }

      return this.localizedConfigs[0];
    }

    public string admobAppID;

    public string facebookID;

    public string logo;

    public string[] libraries;

    private static AppConfig _instance;

    public static AppConfig Instance
    {
      get
      {
        if (_instance == null)
        {
          // Loaded lazily from the Resources path on first access, so the TextAsset must exist
          // there; later calls reuse the same parsed object.
          _instance = JsonUtility.FromJson<AppConfig>(Resources.Load<TextAsset>("Configs/AppConfig").text);
        }

        return _instance;
      }
    }
  }
}
