namespace RenteNor.ad
{
  public class AdPlacementConfig
  {
    /// <summary>
    /// 广告ID，例如：gdt、toutiao
    /// </summary>
    public string adID;

    /// <summary>
    /// 位置ID
    /// </summary>
    public string placementID;

    public AdType type;
  }
}
