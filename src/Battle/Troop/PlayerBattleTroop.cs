/*
 * Builds the player side from saved grid data. Every opened cell is made available, and when a
 * cell holds a squad, that squad is spawned on it and linked to it in both directions. Squads can
 * later be added one at a time, with the drop animation, or destroyed, which frees their cell
 * again.
 */
using Battle.Grid;
using Battle.Soldier;
using Battle.Squad;
using Data;
using RenteNor.Singleton;
using Model;
using Model.ExcelDataModels;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.Troop
{
    public class PlayerBattleTroop : BattleTroop
    {
        public BattleGridContainer gridContainer;
        public override void Init()
        {
            IsPlayer = true;
            SoldierContainer = gridContainer;
            InitPlayerGrid();
            base.Init();
        }

        void InitPlayerGrid()
        {
            gridContainer.Init();
            foreach (PlayerGridData playerGridData in PlayerDataManager.Instance.PlayerData.playerGridDatas)
            {
                if (playerGridData.opened)
                {
                    AddNewSquad(playerGridData);
                }
            }
        }

        public void AddNewSquad(PlayerGridData playerGridData, bool ani = false)
        {
            BattleGrid grid = gridContainer.GetGrid(playerGridData.row, playerGridData.col);
            // The cell becomes available even when no squad is stored for it.
            grid.Available = true;
            if (!playerGridData.IsEmpty())
            {
                // Parented to the cell's parent at the cell's local position, so the squad sits on
                // the cell.
                var battleSquadGo = CreateSquad<PlayerBattleSquad>("Data/Squads/Player/" +
                                                                      playerGridData.GetSquadFileStr(),
                    grid.transform.parent, grid.transform.localPosition, 0, true, ani);
                
                PlayerBattleSquad battleSquad = battleSquadGo.GetComponent<PlayerBattleSquad>();
                grid.Squad = battleSquad;
                battleSquad.troop = this;
                battleSquad.BattleGrid = grid;
                battleSquad.Init();
                
                OnAddSquad(battleSquad);
            }
        }

        public void OpenGrid(PlayerGridData playerGridData)
        {
            gridContainer.GetGrid(playerGridData.row, playerGridData.col).Available = true;
        }

        public void DestroySquad(PlayerBattleSquad squad)
        {
            // Frees the cell first, then removes the squad's soldiers from the live list before
            // the object is destroyed.
            squad.BattleGrid.Squad = null;
            foreach (BaseSoldier soldier in squad._soldiers)
            {
                _soldiers.Remove(soldier);
            }

            // DestroyImmediate removes the object now rather than at the end of the frame.
            Object.DestroyImmediate(squad.gameObject);
        }

        public void ShowGrid()
        {
            gridContainer.ShowGrid();
        }

        public void HideGrid()
        {
            gridContainer.HideGrid();
        }

        public void ShowHideTrail(bool show)
        {
            foreach (BaseSoldier soldier in _soldiers)
            {
                soldier.ShowHideTrail(show);
            }
        }
    }
}
