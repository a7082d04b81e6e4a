/*
 * Template row for one ad-reward level, holding its target ad count (column 1) and reward multiple
 * (column 2); FightCompleteAdsLevelControlloer treats a target of -1 as max level.
 */
using Template.TemplateData;

public class AdsLevelObject : TemplateObject
{
    [AttributeColumnNum(1)]
    public int target;
    [AttributeColumnNum(2)]
    public float multiple;
}
