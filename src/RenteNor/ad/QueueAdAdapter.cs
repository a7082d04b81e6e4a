/*
 * Spreads preloads over ordered ad placements, one placement per call. init groups the placements
 * by adID into one generated AdConfig per network, with comma-joined placement IDs and enable
 * flags, creates each network's adapter by reflection, and keeps separate reward and interstitial
 * lists in input order. Each preload call then loads the placement at a cursor through
 * IQueueAdAdapter and advances that cursor round-robin. The class shows no ads and reports none as
 * ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using RenteNor.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace RenteNor.ad
{
  /// <summary>
  /// Pairs a placement config with loaded and loading flags.
  /// </summary>
  public class AdPlacementInstance
  {
    public AdPlacementConfig config;

    public bool loaded;

    public bool loading;
  }

  public class QueueAdAdapter : IAdAdapter
  {
    private Dictionary<string, IAdAdapter> _adAdapters = new Dictionary<string, IAdAdapter>();

    private Dictionary<string, AdPlacementInstance> _rewardInstances = new Dictionary<string, AdPlacementInstance>();

    private int interstitialCacheSize;

    private int rewardCacheSize;

    private List<AdPlacementConfig> rewardConfigs;

    private Dictionary<string, AdPlacementInstance> _interstitialInstances = new Dictionary<string, AdPlacementInstance>();

    private List<AdPlacementConfig> interstitialConfigs;

    private int currentRewardLoadIndex = 0;

    private int currentInterstitialLoadIndex = 0;

    /// <summary>
    /// Example: placements (x, p1, interstitial), (y, p2, reward) and (x, p3, interstitial) give x
    /// an interstitialID of "p1,p3" and y a rewardID of "p2", with the lists [p1, p3] and [p2].
    /// </summary>
    public void init(int interstitialCacheSize, int rewardCacheSize, List<AdPlacementConfig> placementConfigs)
    {
      rewardConfigs = new List<AdPlacementConfig>();
      interstitialConfigs = new List<AdPlacementConfig>();

      Dictionary<string, AdConfig> map = new Dictionary<string, AdConfig>();

      for (int i = 0; i < placementConfigs.Count; i++)
      {
        var placementConfig = placementConfigs[i];

        string adID = placementConfig.adID;
        // There is one AdConfig per adID, so the Add into _adAdapters below never meets a
        // duplicate key.
        if (!map.ContainsKey(adID))
        {
          map[adID] = new AdConfig();
          map[adID].adID = adID;
          map[adID].testDevices = this.getConfig()?.testDevices;
        }

        var adConfig = map[adID];

        // Placements of any other type are left out of both lists.
        if (placementConfig.type == AdType.INTERSTETIAL_AD)
        {
          interstitialConfigs.Add(placementConfig);
          // Joins with commas, the format that AdConfig.getInterstitialIDs splits on.
          adConfig.interstitialID = String.IsNullOrEmpty(adConfig.interstitialID)
            ? placementConfig.placementID
            : adConfig.interstitialID + "," + placementConfig.placementID;

          adConfig.enableInterstitial = true;
        }
        else if (placementConfig.type == AdType.REWARD_AD)
        {
          rewardConfigs.Add(placementConfig);
          adConfig.rewardID = String.IsNullOrEmpty(adConfig.rewardID)
            ? placementConfig.placementID
            : adConfig.rewardID + "," + placementConfig.placementID;

          adConfig.enableReward = true;
        }
      }

      Assembly assembly = Assembly.GetExecutingAssembly();

      foreach (AdConfig adConfig in map.Values.ToArray())
      {
        Debug.Log("Initialize Ad:" + adConfig.adID);

        // Uses the same name lookup as CompositeAdAdapter; a missing type is logged, and that
        // network's placements later preload nothing.
        IAdAdapter adAdapter = (IAdAdapter) assembly.CreateInstance(adConfig.adID.Capitialize() + "AdAdapter");

        if (adAdapter == null)
        {
          Debug.LogError("AdAdapter is Null![adID=" + adConfig.adID + "]");
          continue;
        }

        adAdapter.init(adConfig.appID, adConfig.appKey, adConfig);
        _adAdapters.Add(adConfig.adID, adAdapter);
      }
    }

    private void onInterstitialAdError(String placementID)
    {
    }

    private void onInterstitialAdClose(String placementID)
    {
    }

    private void onRewardAdError(String placementID)
    {
    }

    private void onRewardAdClose(String placementID)
    {
    }

    /// <summary>
    /// Returns null for an adID with no created adapter instead of throwing as the indexer would.
    /// </summary>
    private IAdAdapter getAdAdapter(String adID)
    {
      if (_adAdapters.ContainsKey(adID))
      {
        return _adAdapters[adID];
      }

      return null;
    }

    public void init(string appID, string appKey, AdConfig config)
    {
    }

    /// <summary>
    /// Requires init first, since rewardConfigs is only created there; with no reward placements,
    /// the first check returns at once.
    /// </summary>
    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
    {
      if (currentRewardLoadIndex >= rewardConfigs.Count)
      {
        return;
      }

      AdPlacementConfig config = rewardConfigs[currentRewardLoadIndex];

      IAdAdapter adAdapter = getAdAdapter(config.adID);

      // Adapters that do not implement IQueueAdAdapter are skipped, but the cursor still moves
      // past their placement.
      if (adAdapter != null && adAdapter is IQueueAdAdapter)
      {
        (adAdapter as IQueueAdAdapter).preloadRewardVideoAd(config.placementID, listener);
      }

      // Round-robin: with three placements, successive calls load indexes 0, 1, 2, 0 and so on.
      currentRewardLoadIndex++;

      if (currentRewardLoadIndex >= rewardConfigs.Count)
      {
        currentRewardLoadIndex = 0;
      }
    }

    /// <summary>
    /// Works like preloadRewardVideoAd over the interstitial list with its own cursor, so the two
    /// rotations move independently.
    /// </summary>
    public void preloadInterstitialAd(int width, int height, bool vertical, AdLoadListener listener)
    {
      if (currentInterstitialLoadIndex >= interstitialConfigs.Count)
      {
        return;
      }

      AdPlacementConfig config = interstitialConfigs[currentInterstitialLoadIndex];

      IAdAdapter adAdapter = getAdAdapter(config.adID);

      if (adAdapter != null && adAdapter is IQueueAdAdapter)
      {
        (adAdapter as IQueueAdAdapter).preloadInterstitialAd(config.placementID, listener);
      }

      currentInterstitialLoadIndex++;

      if (currentInterstitialLoadIndex >= interstitialConfigs.Count)
      {
        currentInterstitialLoadIndex = 0;
      }
    }

    public void hideBanner()
    {
      // 该类并不实现Banner功能
    }

    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
    {
      // 该类并不实现Banner功能
    }

    public void showInterstitialAd(AdShowListener listener, string position)
    {
    }

    public void showRewardVideo(AdShowListener listener, string position)
    {
    }

    /// <summary>
    /// Always reports no reward ready, because this class only preloads.
    /// </summary>
    public bool canShowRewardAd()
    {
      return false;
    }

    public bool canShowInterstitialAd()
    {
      return false;
    }

    public AdConfig getConfig()
    {
      return null;
    }
  }
}
