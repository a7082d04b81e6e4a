/*
 * The two ad kinds handled here, interstitial and reward.
 */
namespace RenteNor.ad
{
  public enum AdType
  {
    INTERSTETIAL_AD,
    REWARD_AD
  }
}
