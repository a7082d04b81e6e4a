/*
 * An analytics backend: set up by init, then fed events and level records.
 */
using System.Collections.Generic;

namespace RenteNor.Tracking
{
  public interface DataTracker
  {
    void init(string parameters);

    void trackEvent(string eventName, string label = null, Dictionary<string, string> parameters = null);

    void trackLevel(string type, string level);
  }
}
