/*
 * Fans IAdAdapter calls out to one adapter per ad network, each created by reflection from an
 * AdConfig entry. The order of adConfigs sets priority: preloads and banner hiding go to every
 * enabled adapter, while showing picks the first enabled adapter that reports itself ready, and a
 * banner goes to the first banner-enabled one. AdManager builds the composite with
 * init(AdConfig[]) and then drives it through the interface methods.
 */
using System.Collections.Generic;
using System.Reflection;
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using RenteNor.Utils;
using UnityEngine;

namespace RenteNor.ad
{
  public class CompositeAdAdapter : IAdAdapter
  {
    private List<IAdAdapter> _adAdapters = new List<IAdAdapter>();

    public void init(AdConfig[] adConfigs)
    {
      Assembly assembly = Assembly.GetExecutingAssembly();

      foreach (AdConfig adConfig in adConfigs)
      {
        Debug.Log("Initialize Ad:" + adConfig.adID);
        // The type name is the capitalised adID plus "AdAdapter" with no namespace, e.g. "abc"
        // looks up "AbcAdAdapter", so the class must sit in this assembly's global namespace; a
        // name that is not found returns null, and the entry is logged and skipped.
        IAdAdapter adAdapter = (IAdAdapter) assembly.CreateInstance(adConfig.adID.Capitialize() + "AdAdapter");

        if (adAdapter == null)
        {
          Debug.LogError("AdAdapter is Null![adID=" + adConfig.adID + "]");
          continue;
        }

        adAdapter.init(adConfig.appID, adConfig.appKey, adConfig);

        _adAdapters.Add(adAdapter);
      }
    }

    /// <summary>
    /// Does nothing; a composite is set up through init(AdConfig[]) instead.
    /// </summary>
    public void init(string appID, string appKey, AdConfig adConfig)
    {
    }

    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
    {
      foreach (IAdAdapter adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableReward)
        {
          adAdapter.preloadRewardVideoAd(vertical, listener);
        }
      }
    }

    public void preloadInterstitialAd(int width, int height, bool vertical, AdLoadListener listener)
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableInterstitial)
        {
          adAdapter.preloadInterstitialAd(width, height, vertical, listener);
        }
      }
    }

    public void hideBanner()
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableBanner)
        {
          adAdapter.hideBanner();
        }
      }
    }

    /// <summary>
    /// Only the first banner-enabled adapter is asked, whether or not it has a banner ready.
    /// </summary>
    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableBanner)
        {
          adAdapter.showBannerAd(width, height, showAtTop, listener);
          break;
        }
      }
    }

    /// <summary>
    /// E.g. with adapters A (not ready) and B (ready), both interstitial-enabled, B shows; if none
    /// is ready, the call does nothing and the listener gets no callback from here.
    /// </summary>
    public void showInterstitialAd(AdShowListener listener, string position)
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableInterstitial)
        {
          if (adAdapter.canShowInterstitialAd())
          {
            adAdapter.showInterstitialAd(listener, position);
            break;
          }
        }
      }
    }

    public void showRewardVideo(AdShowListener listener, string position)
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableReward)
        {
          if (adAdapter.canShowRewardAd())
          {
            adAdapter.showRewardVideo(listener, position);
            break;
          }
        }
      }
    }

    /// <summary>
    /// True as soon as any enabled adapter reports ready, which matches the adapter showRewardVideo
    /// would pick.
    /// </summary>
    public bool canShowRewardAd()
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableReward)
        {
          if (adAdapter.canShowRewardAd())
          {
            return true;
          }
        }
      }

      return false;
    }

    public bool canShowInterstitialAd()
    {
      foreach (var adAdapter in _adAdapters)
      {
        if (adAdapter.getConfig().enableInterstitial)
        {
          if (adAdapter.canShowInterstitialAd())
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Compares adID against each adapter's own config and returns the first match, or null when
    /// none matches.
    /// </summary>
    public IAdAdapter GetAdAdapter(string adID)
    {
      for (int i = 0; i < _adAdapters.Count; i++)
      {
        var adapter = _adAdapters[i];

        if (adapter.getConfig().adID.Equals(adID))
        {
          return adapter;
        }
      }

      return null;
    }

    /// <summary>
    /// The composite has no config of its own, so it cannot be placed inside another composite
    /// whose loops read getConfig().
    /// </summary>
    public AdConfig getConfig()
    {
      return null;
    }
  }
}
