/*
 * Serializable game config with plain getters; labelRatio weighs the random pick in
 * GameConfigGroup, and adLoadInterval sets the seconds AdManager waits between repeated preloads,
 * where zero or less stops the repeating.
 */
using System;
using UnityEngine;

namespace RenteNor.Config
{
  [Serializable]
  public class DefaultGameConfig : IGameConfig
  {
    public bool preloadAdBeforeShow = false;
    public bool preloadAdAfterClose = false;
    public bool preloadBeforeCheck = false;

    public string userLabel = "UserA";
    /// <summary>
    /// A lone config at 100 covers every roll from 0 to 99 in the weighted pick.
    /// </summary>
    public int labelRatio = 100;
    public int adLoadInterval = 30;

    public string getUserLabel()
    {
      return userLabel;
    }

    public int getLabelRatio()
    {
      return labelRatio;
    }

    public int getAdLoadInterval()
    {
      return adLoadInterval;
    }

    public bool shouldPreloadAdBeforeShow()
    {
      return preloadAdBeforeShow;
    }

    public bool shouldPreloadAdAfterClose()
    {
      return preloadAdAfterClose;
    }

    public bool shouldPreLoadBeforeCheck()
    {
      return preloadBeforeCheck;
    }
  }
}
