/*
 * Prepares and finishes levels. Init clears the per-level unlock flag, hides victory effects,
 * shows the unlock-soldier dialog when due and may offer a new soldier. It then builds a
 * LevelModel from the current level and a battlefield name and hands it to BattleController.
 * CurrentLevelPassed advances and caps the level, draws a new price ratio, rearms the unlock
 * dialog and saves. A PlayerPrefs flag links the two methods, so the unlock dialog shows only on
 * the first Init after a level is passed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Singleton;
using Battle.Controller;
using Config;
using Data;
using Model;
using Model.ExcelDataModels;
using AnimationInstancing;
using UnityEngine;

namespace Level
{
    public class LevelManager : SingletonMonoBehaviour<LevelManager>
    {
        public bool thisLevelUnlockSoldier;
        private LevelModel _levelModel;
        /// <summary>
        /// Pairs of battlefield names; GetLevelFiled returns both names of one pair on consecutive
        /// calls.
        /// </summary>
        private readonly List<string[]> maps = new List<string[]>()
        {
            new[] {"Horde", "Horde_2"},
            new[] {"Castle", "Castle_2"},
            new[] {"Hell", "Hell_2"},
            new[] {"Elf", "Elf_2"},
        };

        private string[] map;
        private int count;

        private readonly int _unlockSoldierRecordFlag;

        /// <summary>
        /// Order matters: UnlockSoldier sets thisLevelUnlockSoldier, and LongTimeUnWatchAds skips
        /// its dialog when that flag is set.
        /// </summary>
        public void Init(bool needMoveCamera = true)
        {
            thisLevelUnlockSoldier = false;
            HideEffect(); 
            UnlockSoldier();
            LongTimeUnWatchAds();
            LoadLevel(needMoveCamera);
        }

        private void HideEffect()
        {
            // Expects at least five victory effects in Global.
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[0].SetActive(false);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[1].SetActive(false);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[2].SetActive(false);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[3].SetActive(false);
            SingletonMonoBehaviour<Global>.Instance.victoryEffects[4].SetActive(false);
        }

        private void LoadLevel(bool needMoveCamera)
        {
            AnimationInstancingMgr.Instance.Clear();
            SingletonMonoBehaviour<Judge.JudgeController>.Instance.Reset();
            var levelIndex = SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel;
            if (levelIndex == 1)
            {
                SingletonMonoBehaviour<Guide>.Instance.StartGuide(); 
            }

            if (levelIndex == SingletonMonoBehaviour<Global>.Instance.gameMaxLevel)
            {
                SingletonMonoBehaviour<Global>.Instance.isMaxLevel = true;
            }
            // Levels up to maxPerfectAttack (2 by default) force a perfect-score fight whatever
            // the aim.
            if (levelIndex <= ConfigManager<ArmyClashConfig>.Instance.GetConfig().maxPerfectAttack)
            {
                SingletonMonoBehaviour<Global>.Instance.needPerfectFight = true;
            }
            else
            {
                SingletonMonoBehaviour<Global>.Instance.needPerfectFight = false;
            }

            _levelModel = new LevelModel
            {
                levelIndex = levelIndex,
                field = GetLevelFiled(),
            };
            
            SingletonMonoBehaviour<BattleController>.Instance.Init(_levelModel);

            // Without a camera move the battle is still fully set up.
            if (!needMoveCamera)
            {
                return;
            }
            
            SingletonMonoBehaviour<Camera.CameraController>.Instance.Reset();
            SingletonMonoBehaviour<Camera.CameraController>.Instance.MoveToBattleViewPos();
        }

        /// <summary>
        /// Odd calls pick a random pair and return its second name, and the next call returns that
        /// pair's first name: call 1 may give "Castle_2", then call 2 gives "Castle". The counter
        /// lives only in this instance.
        /// </summary>
        private string GetLevelFiled()
        {
            count++;
            if (count % 2 == 1)
            {
                map = maps[UnityEngine.Random.Range(0, maps.Count)];
            }

            return map[count % 2];
        }


        public void CurrentLevelPassed()
        {

            // With gameMaxLevel 100, passing level 100 leaves currentLevel at 100.
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel = SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel + 1;
            SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel = Mathf.Min(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel, SingletonMonoBehaviour<Global>.Instance.gameMaxLevel);
            CreateRandomRatio();

            // Restores the flag value that UnlockSoldier looks for, so the next Init may show the
            // unlock dialog.
            UnityEngine.PlayerPrefs.SetInt("<#UNLOCK_SOLDIER_RECORD_FLAG_KEY#>", _unlockSoldierRecordFlag);
            SingletonMonoBehaviour<PlayerDataManager>.Instance.SaveData();
        }
        
        private void UnlockSoldier()
        {
            // Shows the dialog only while the stored flag still equals the field value, and only
            // when the unlock table has a row keyed by the current level.
            if (UnityEngine.PlayerPrefs.GetInt("<#UNLOCK_SOLDIER_RECORD_FLAG_KEY#>", 0) ==
                _unlockSoldierRecordFlag)
            {
                var unlockSoldierObjects = SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<UnlockSoldierObject>();
                if (unlockSoldierObjects.ContainsKey(SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.currentLevel))
                {
                    thisLevelUnlockSoldier = true;
                    SingletonMonoBehaviour<UI.UIManager>.Instance.ShowDialog("UnlockSoldierDialog");
                }
            }
            
            // Setting the flag one past the field value stops later Inits of the same level from
            // showing the dialog again.
            UnityEngine.PlayerPrefs.SetInt("<#UNLOCK_SOLDIER_RECORD_FLAG_KEY#>", _unlockSoldierRecordFlag + 1);
        }

        private void LongTimeUnWatchAds()
        {
            // Triggers once fightCountNumber reaches unwatchAdsShowWindowIntervalLevel, which is
            // 10 by default.
            if (SingletonMonoBehaviour<PlayerDataManager>.Instance.PlayerData.fightCountNumber >=
                    ConfigManager<ArmyClashConfig>.Instance.GetConfig().unwatchAdsShowWindowIntervalLevel)
                
            {
                if (!SingletonMonoBehaviour<LevelManager>.Instance.thisLevelUnlockSoldier)
                {
                    ShowNewSoldierDialog();
                }
            }
        }

        private void ShowNewSoldierDialog()
        {
            var playerDataManager = SingletonMonoBehaviour<PlayerDataManager>.Instance;
            // With no empty open cell, a text tip is shown instead of the dialog.
            if (!playerDataManager.HaveEmptyGrid())
            {
                SingletonMonoBehaviour<UI.GlobalUiTipsManager>.Instance.ShowTextTips("阵位不足，请合成士兵或购买新阵位");
                return;
            }

            SingletonMonoBehaviour<UI.UIManager>.Instance.ShowDialog("ShowNewSoliderDialog");
        }
        

        private void CreateRandomRatio()
        {
            var randomRatioObjects = SingletonMonoBehaviour<TemplateManager>.Instance.GetAllData<RandomRatioObject>();
            // Int Random.Range excludes the upper bound, so ran runs from 1 to Count; the lookup
            // throws unless the keys run 1 to Count without gaps.
            var ran = UnityEngine.Random.Range(1, randomRatioObjects.Count + 1);
            var ratio = randomRatioObjects[ran].ratio;
            // The stored ratio scales both soldier and grid prices in PlayerDataManager.
            UnityEngine.PlayerPrefs.SetFloat("<#CURRENT_RATIO_KEY#>", ratio);
        }
    }
}
