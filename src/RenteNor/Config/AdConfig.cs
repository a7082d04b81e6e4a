/*
 * Per-network ad settings parsed from JSON; interstitialID and rewardID may hold several placement
 * IDs joined by commas, which the two getters split apart.
 */
using System;
using RenteNor.Tracking;
using RenteNor.Utils;
using UnityEngine;

namespace RenteNor.Config
{
  [Serializable]
  public class AdConfig
  {
    public string adID;
    public string appID = "";
    public string rewardID = "";
    public string interstitialID = "";
    public string bannerID = "";
    public string appKey = "";
    public bool enableInterstitial;
    public bool enableReward;
    public bool enableBanner;
    public string testDevices = "";
    public string extraInfo = "";
    public bool debug;

    /// <summary>
    /// Splits on commas without trimming, so "a, b" yields "a" and " b".
    /// </summary>
    public string[] getInterstitialIDs()
    {
      return interstitialID.Split(',');
    }

    public string[] getRewardIDs()
    {
      return rewardID.Split(',');
    }
  }
}
