/*
 * Owns the single PlayerData instance and every change to coins, grid cells and squads. The
 * PlayerData property loads lazily: it parses saved JSON from PlayerPrefs, or builds a
 * first-launch state from the init template and saves it at once. Each save first checks for an
 * empty open cell and calls the matching group of registered listeners, then writes JSON back to
 * PlayerPrefs. Soldier and grid-cell costs come from template rows chosen by counters and are
 * scaled by the stored price ratio.
 */
using System;
using System.Collections.Generic;
using Battle.Controller;
using Config;
using RenteNor.Singleton;
using Model.ExcelDataModels;
using UnityEngine;

namespace Data
{
    public class PlayerDataManager: SingletonMonoBehaviour<PlayerDataManager>
    {
        public const string PLAYER_DATA_KEY = "playerData";

        private readonly List<Action> _gridsNotEnoughEvents = new List<Action>();
        private readonly List<Action> _gridsEnoughEvents = new List<Action>();

        private PlayerData _playerData;

        /// <summary>
        /// Every read goes through Init, so data is loaded before the first access returns.
        /// </summary>
        public PlayerData PlayerData
        {
            get
            {
                this.Init();
                return this._playerData;
            }
        }

        public void Init()
        {
            if (this._playerData != null)
            {
                return;
            }

            this.LoadData();
        }

        public void LoadData()
        {
            // An empty or missing saved string counts as a first launch.
            var playerDataStr = PlayerPrefs.GetString(PLAYER_DATA_KEY, "");
            if (string.IsNullOrEmpty(playerDataStr))
            {
                this.FirstInitialize();
                return;
            }

            this._playerData = JsonUtility.FromJson<PlayerData>(playerDataStr);
        }

        public void SaveData()
        {
            // Runs the grid listeners on every save, so any coin or squad change that saves also
            // refreshes grid-availability listeners.
            CheckGrids();
            var playerDataStr = JsonUtility.ToJson(PlayerData);
            PlayerPrefs.SetString(PLAYER_DATA_KEY, playerDataStr);
            Debug.LogWarning(PlayerPrefs.GetString(PLAYER_DATA_KEY, playerDataStr));
        }

        private void FirstInitialize()
        {
            // Assigned to the field rather than the property before any PlayerData access below,
            // so the property's Init sees data present and does not load again.
            this._playerData = new PlayerData
            {
                currentLevel = 1
            };

            // Relies on TemplateManager.Init having already loaded the init template.
            var template = SingletonMonoBehaviour<TemplateManager>.Instance.GameInitializeTemplate;

            #region 金币

            this._playerData.coin = template.firstGiveCoin;

            #endregion

            #region 阵位

            List<PlayerGridData> playerGridDatas = new List<PlayerGridData>();

            for (var row = 0; row < Global.GRID_ROWS; row++)
            {
                for (var col = 0; col < Global.GRID_COLS; col++)
                {
                    var gridData = new PlayerGridData
                    {
                        row = row,
                        col = col,
                    };
                    
                    playerGridDatas.Add(gridData);
                }
            }

            PlayerData.playerGridDatas = playerGridDatas.ToArray();

            // Each default cell must exist on the grid; otherwise GetGrid returns null and the
            // assignments below throw.
            foreach (var grid in template.defaultOpenGrids)
            {
                var gridData = PlayerData.GetGrid(grid.row, grid.col);
                gridData.squadId = grid.squadId;
                gridData.level = grid.level;
                gridData.opened = true;

            }

            #endregion

            this.SaveData();
        }

        public PlayerGridData GetGrid(int row, int col)
        {
            return PlayerData.GetGrid(row, col);
        }

        public int GetBuySoldierCost()
        {
            // Both values default to 1, so the first purchase reads BuySoldier row 1 at an
            // unscaled price.
            var buyTimes = PlayerPrefs.GetInt("<#BUY_SOLDIER_TIMES_KEY#>", 1);
            var ratio = PlayerPrefs.GetFloat("<#CURRENT_RATIO_KEY#>", 1f);

            // Price times ratio, truncated toward zero: a price of 150 with ratio 1.25 gives 187.
            return (int)(SingletonMonoBehaviour<TemplateManager>.Instance.GetData<BuySoldierObject>(buyTimes).price * ratio);
        }

        /// <summary>
        /// 阵位解锁费用
        /// </summary>
        public int GetBuyGridCost()
        {
            // Returns -1 when every cell in the unlock order is already open.
            if (this.FindUnOpenGrid() == null)
            {
                return -1;
            }
            
            // With 6 open cells, the seventh UnlockGrid row sets the base cost.
            var openIndex = this.GetOpenGridCount() + 1;
            var ratio = PlayerPrefs.GetFloat("<#CURRENT_RATIO_KEY#>", 1f);
            return (int)(SingletonMonoBehaviour<TemplateManager>.Instance.GetData<UnlockGridObject>(openIndex).baseCost * ratio);
        }
        
        /// <summary>
        /// 增加金币
        /// </summary>
        /// <param name="add"></param>
        public void AddCoin(int add)
        {
            // The daily coin task counts the amount as given, before the coin total changes.
            SingletonMonoBehaviour<UI.Utils.DailyTaskManager>.Instance.UpdateProgress(UI.Utils.DailyTaskManager.TaskType.GainCoins, add);
            PlayerData.coin += add;

            this.SaveData();
        }

        /// <summary>
        /// 花费金币
        /// </summary>
        /// <param name="cost"></param>
        /// <returns></returns>
        public bool CostCoin(int cost)
        {
            // A zero or negative cost fails without touching coins.
            if (cost <= 0)
            {
                return false;
            }

            // An unaffordable cost leaves coins unchanged and saves nothing.
            if (this.PlayerData.coin >= cost)
            {
                this.PlayerData.coin -= cost;
                this.SaveData();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first open empty cell in array order, which is row-major as built at first
        /// launch, or null.
        /// </summary>
        public PlayerGridData FindEmptyGrid()
        {
            foreach (var gridData in this.PlayerData.playerGridDatas)
            {
                if (gridData.opened && gridData.IsEmpty())
                {
                    return gridData;
                }
            }

            return null;
        }
        
        public bool HaveEmptyGrid()
        {
            foreach (var gridData in this.PlayerData.playerGridDatas)
            {
                if (gridData.opened && gridData.IsEmpty())
                {
                    return true;
                }
            }

            return false;
        }
        
        public int GetEmptyGridCount()
        {
            int count = 0;
            foreach (var gridData in this.PlayerData.playerGridDatas)
            {
                if (gridData.opened && gridData.IsEmpty())
                {
                    count++;
                }
            }

            return count;
        }

        public int GetOpenGridCount()
        {
            int count = 0;
            foreach (var gridData in this.PlayerData.playerGridDatas)
            {
                if (gridData.opened)
                {
                    count++;
                }
            }

            return count;
        }
        
        /// <summary>
        /// Picks the next cell to open from the UnlockGrid table: the row numbered open count plus
        /// one names that cell's flat grid index.
        /// </summary>
        public PlayerGridData FindUnOpenGrid()
        {
            int openIndex = this.GetOpenGridCount() + 1;

            // Once 49 cells are open nothing is left to unlock, so this returns null and
            // GetBuyGridCost gives -1.
            if (openIndex > 49)
            {
                return null;
            }

            var unLockGridObject = SingletonMonoBehaviour<TemplateManager>.Instance.GetData<UnlockGridObject>(openIndex);

            return PlayerData.GetGrid(unLockGridObject.gridIndex);
        }

        /// <summary>
        /// Unlike CostCoin, a zero or negative cost always counts as affordable.
        /// </summary>
        public bool HasEnoughCoin(int cost)
        {
            if (this.PlayerData.coin >= cost)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 用于购买新兵成本的 + 1
        /// </summary>
        public void UpdateBuySoldierTimes()
        {
            // Advancing the counter moves GetBuySoldierCost to the next BuySoldier row.
            var buyTimes = PlayerPrefs.GetInt("<#BUY_SOLDIER_TIMES_KEY#>", 1);
            PlayerPrefs.SetInt("<#BUY_SOLDIER_TIMES_KEY#>", buyTimes + 1);
        }

        #region 阵位使用情况

        /// <summary>
        /// Calls exactly one listener group: the enough group when any open cell is empty,
        /// otherwise the not-enough group.
        /// </summary>
        public void CheckGrids()
        {
            if (HaveEmptyGrid())
            {
                InvokeEnoughEvent();
                return;
            }
            InvokeNotEnoughEvents();
        }
        
        /// <summary>
        /// Listeners stay registered for the manager's lifetime; registering the same action twice
        /// makes it run twice.
        /// </summary>
        public void RegisterNotEnoughEvent(Action action)
        {
            _gridsNotEnoughEvents.Add(action);
        }

        public void RegisterEnoughEvent(Action action)
        {
            _gridsEnoughEvents.Add(action);
        }

        private void InvokeNotEnoughEvents()
        {
            foreach (var action in this._gridsNotEnoughEvents)
            {
                action.Invoke();
            }
        }

        private void InvokeEnoughEvent()
        {
            foreach (var action in this._gridsEnoughEvents)
            {
                action.Invoke();
            }
        }

        #endregion

        /// <summary>
        /// Fills the first empty open cell, saves, then spawns the squad in the battle troop. With
        /// no empty cell, FindEmptyGrid returns null and the assignment throws, so HaveEmptyGrid
        /// needs checking first.
        /// </summary>
        public void AddNewSquad(int squadId, int squadLevel = 1)
        {
            var gridData = this.FindEmptyGrid();
            gridData.squadId = squadId;
            gridData.level = squadLevel;

            this.SaveData();
            BattleController.Instance.PlayerTroop.AddNewSquad(gridData, true);
        }
        
        /// <summary>
        /// Fills the cell and saves like AddNewSquad but spawns nothing; passing the returned cell
        /// to AddSquad(PlayerGridData) spawns it later.
        /// </summary>
        public PlayerGridData AddSquad(int squadId, int squadLevel = 1)
        {
            var gridData = this.FindEmptyGrid();
            gridData.squadId = squadId;
            gridData.level = squadLevel;

            this.SaveData();
            return gridData;
        }

        public void AddSquad(PlayerGridData gridData)
        {
            BattleController.Instance.PlayerTroop.AddNewSquad(gridData, true);
        }

        /// <summary>
        /// Level 4 maps to 2, level 5 to 3 and every other level to 1.
        /// </summary>
        private int GetSquadColor(int level)
        {
            switch (level)
            {
                case 4: return 2;
                case 5: return 3;
                default: return 1;
            }
        }
        
        /// <summary>
        /// An unknown attribute key gives an empty string.
        /// </summary>
        public string AttributeToCn(string en)
        {
            switch (en)
            {
                case "Hp":
                    return "血量";
                case "MoveSpeed":
                    return "移动速度";
                case "AttackSpeed":
                    return "攻击速度";
                case "Attack":
                    return "攻击";
                default: return "";
            }
        }
    }
}
