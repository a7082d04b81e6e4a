/*
 * Static helpers for the saved user label, the current time, version comparison and screen size.
 */
using System;
using UnityEngine;

namespace RenteNor.Utils
{
  public class GameUtils
  {
    /// <summary>
    /// 上次选中的用户标签（ConfigManager 保存的 userLabel），没有时为空
    /// </summary>
    public static string GetUserLabel()
    {
      // Empty string when nothing has been saved.
      return PlayerPrefs.GetString("userLabel", "");
    }

    public static long CurrentTimeMillis()
    {
      // Milliseconds since the Unix epoch in UTC, whatever the local time zone.
      return DateTimeOffset.Now.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// 逐段比较版本号，如 1.10 > 1.9；v1 较新返回 1，较旧返回 -1，相同返回 0
    /// </summary>
    public static int compareVersion(string v1, string v2)
    {
      string[] parts1 = v1.Split('.');
      string[] parts2 = v2.Split('.');

      // A missing segment counts as 0, so "1.2" and "1.2.0" compare equal; int.Parse throws on a
      // non-numeric or empty segment.
      for (int i = 0; i < Math.Max(parts1.Length, parts2.Length); i++)
      {
        int n1 = i < parts1.Length ? int.Parse(parts1[i]) : 0;
        int n2 = i < parts2.Length ? int.Parse(parts2[i]) : 0;

        if (n1 != n2)
        {
          return n1 > n2 ? 1 : -1;
        }
      }

      return 0;
    }

    public static float screenBoundsWidth()
    {
      // Screen size in pixels, as a float.
      return Screen.width;
    }

    public static float screenBoundsHeight()
    {
      return Screen.height;
    }
  }
}
