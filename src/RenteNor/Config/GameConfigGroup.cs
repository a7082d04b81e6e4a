/*
 * Holds candidate game configs plus loader settings and picks one per user label.
 */
using System;
using UnityEngine;

namespace RenteNor.Config
{
  [Serializable]
  public class GameConfigGroup<T> where T : IGameConfig
  {
    public T[] configs;
    public float configLoaderTimeout = 3;
    public bool enableConfigLoader;

    /// <summary>
    /// An exact label match wins first; otherwise a 0–99 roll walks the running labelRatio sum, so
    /// ratios 30 and 70 give the first config for rolls 0–29 and the second for 30–99. Rolls the
    /// ratios leave uncovered fall back to configs[0], so configs must not be empty.
    /// </summary>
    public T GetConfigByLabel(string label)
    {
      for (int i = 0; i < configs.Length; i++)
      {
        T config = configs[i];

        if (config.getUserLabel().Equals(label))
        {
          return config;
        }
      }

      int ratio = UnityEngine.Random.Range(0, 100);

      int ratioSum = 0;

      for (int i = 0; i < configs.Length; i++)
      {
        T config = configs[i];

        ratioSum += config.getLabelRatio();

        if (ratio < ratioSum)
        {
          return config;
        }
      }

      return configs[0];
    }
  }
}
