/*
 * Passes each call to every registered tracker in registration order. Trackers must be registered
 * before Init to receive its parameters; registering one twice makes it get each call twice.
 */
using System.Collections.Generic;
using RenteNor.BuildTools.Config;
using RenteNor.Singleton;
using UnityEngine;

namespace RenteNor.Tracking
{
  /// <summary>
  /// 数据统计：把每个事件和关卡交给所有注册的统计
  /// </summary>
  public class DataTrackingManager : SingletonMonoBehaviour<DataTrackingManager>
  {
    private readonly List<DataTracker> _trackers = new List<DataTracker>();

    public void RegisterTracker(DataTracker tracker)
    {
      _trackers.Add(tracker);
    }

    public void Init(AppConfig appConfig)
    {
      // JsonUtility serializes the AppConfig's fields, and the same string goes to every tracker.
      string parameters = JsonUtility.ToJson(appConfig);

      foreach (DataTracker tracker in _trackers)
      {
        tracker.init(parameters);
      }
    }

    public void trackEvent(string eventName, Dictionary<string, string> parameters)
    {
      foreach (DataTracker tracker in _trackers)
      {
        // The label is always null here.
        tracker.trackEvent(eventName, null, parameters);
      }
    }

    public void trackLevel(string type, string level)
    {
      foreach (DataTracker tracker in _trackers)
      {
        tracker.trackLevel(type, level);
      }
    }
  }
}
