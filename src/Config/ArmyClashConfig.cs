/*
 * Holds remote game settings as a serializable class. Its fields take their values from loaded
 * config data, and the defaults apply where that data leaves a field out. The getter methods
 * return single fields unchanged. getFixedDeltaTime picks a physics step per level from a table of
 * level thresholds. Other code reads fields directly, such as maxPerfectAttack and
 * unwatchAdsShowWindowIntervalLevel in LevelManager, and updateOn with updateUrl once the config
 * has loaded.
 */
using System;
using RenteNor.Config;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// One row of the per-level step table; it applies from its level upward until a row with a
    /// higher level takes over.
    /// </summary>
    [Serializable]
    public class FixedDeltaTimeConfig
    {
        public int level;
        public float fixedDeltaTime = 0.02f;
    }
    
    [Serializable]
    public class ArmyClashConfig : IGameConfig
    {
        public string userLabel = "_Default";
        public int labelRatio = 100;
        public int adLoadInterval = 10;

        public AdConfig[] adConfigs;

        public int interstitialAdFrequency = 2;

        public bool buySoldiersUseRandomOn = true;

        public int advertBuySoldierProbability = 50;

        public bool preloadAdBeforeShow;
        public bool preloadAdAfterClose;

        public bool preLoadBeforeCheck;

        public int adLoadTimeout;

        public bool updateOn;
        public string updateUrl;

        public bool notificationOn = true;

        public bool debugOn;

        public int showCommentLevel = 10;

        public int maxPerfectAttack = 2;

        public int minInterstitialLevel = 3;

        public bool needGuide = true;
        
        public int unwatchAdsShowSoliderCount = 10;
        public int unwatchAdsShowWindowIntervalLevel = 10;
        public int BestGoodsBuyCd = 60;
        public float shopCanvasReferenceResolutionY = 2104;
        public float enemyAttackRate = 1f;
        public float enemyHpRate = 1f;

        
        public FixedDeltaTimeConfig[] deltaTimeConfigs;
        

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
            return preLoadBeforeCheck;
        }

        /// <summary>
        /// Returns the fixedDeltaTime of the row with the highest level not above the given level,
        /// or 0.02 when the table is null or no row matches; on equal levels the later row wins.
        /// Example: rows at 1, 5 and 10 with level 7 give the row-5 value.
        /// </summary>
        public float getFixedDeltaTime(int level)
        {
            float deltaTime = 0.02f;
            // Starting at zero means rows with a negative level never match.
            int lastLevel = 0;

            if (deltaTimeConfigs != null)
            {
                foreach (FixedDeltaTimeConfig deltaTimeConfig in deltaTimeConfigs)
                {
                    if (level >= deltaTimeConfig.level && deltaTimeConfig.level >= lastLevel)
                    {
                        deltaTime = deltaTimeConfig.fixedDeltaTime;
                        lastLevel = deltaTimeConfig.level;
                    }
                }
            }

            return deltaTime;
        }
    }
}
