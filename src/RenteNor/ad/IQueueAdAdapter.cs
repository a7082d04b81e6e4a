/*
 * Loads reward and interstitial ads by placement ID, reporting to an AdLoadListener.
 */
namespace RenteNor.ad
{
  /// <summary>
  /// 可按广告位加载的广告，供 QueueAdAdapter 轮流预加载各个广告位
  /// </summary>
  public interface IQueueAdAdapter
  {
    void preloadRewardVideoAd(string placementID, AdLoadListener listener);

    void preloadInterstitialAd(string placementID, AdLoadListener listener);
  }
}
