/*
 * Sends game analytics to Umeng. Analytics start when the tracker is constructed, with the given
 * app key and a fixed "default" channel.
 */
using System.Collections.Generic;
using RenteNor.Tracking;

public class UmengDataTracker : DataTracker
{
    public UmengDataTracker(string appKey)
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId(appKey, "default");
    }

    /// <summary>
    /// Does nothing, because setup happens in the constructor.
    /// </summary>
    public void init(string parameters) { }

    /// <summary>
    /// The label is not sent, and null parameters are replaced by an empty set.
    /// </summary>
    public void trackEvent(string eventName, string label = null, Dictionary<string, string> parameters = null)
    {
        if (parameters == null)
            parameters = new Dictionary<string, string>();
        Umeng.Analytics.Event(eventName, parameters);
    }

    public void trackLevel(string type, string level)
    {
        // Type strings other than these three battle cases are ignored.
        switch (type)
        {
            case "BattleStart":
                Umeng.GA.StartLevel(level);
                break;
            case "BattleFinish":
                Umeng.GA.FinishLevel(level);
                break; 
            case "BattleFail":
                Umeng.GA.FailLevel(level);
                break;
        }
    }
}
