/*
 * Holds one player formation cell: its open state, highlight and merge hints, and the squad on it.
 * A dragged squad is lifted by OnSelect and either returned with BackToOrigin or dropped with
 * ReceiveSquad, which updates the saved grid data in PlayerDataManager first and then moves, swaps
 * or merges the squad objects to match, saving at the end.
 */
using Battle.Squad;
using Battle.Troop;
using Data;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Grid
{
    /// <summary>
    /// 战场上玩家的一个阵位，7×7中的第row行第col列，可放一个玩家的小队
    /// </summary>
    public class BattleGrid : MonoBehaviour
    {
        /// <summary>
        /// 被选中拖动时小队抬起的高度
        /// </summary>
        private const float SELECT_HEIGHT = 1f;

        public int row;
        public int col;

        /// <summary>
        /// 阵位开放时显示的格子
        /// </summary>
        public GameObject gridObj;

        /// <summary>
        /// 拖动小队经过时的高亮
        /// </summary>
        public GameObject highlightObj;

        /// <summary>
        /// 可以与拖动的小队合成的提示
        /// </summary>
        public GameObject mergeableObj;

        /// <summary>
        /// Squad links to the squad standing here, and that squad's BattleGrid links back, both set
        /// by PlaceSquad.
        /// </summary>
        private bool _available;
        private PlayerBattleSquad _squad;

        /// <summary>
        /// 阵位是否已开放
        /// </summary>
        public bool Available
        {
            get => _available;
            set
            {
                _available = value;
                gridObj.SetActive(value);
            }
        }

        public bool Mergeable
        {
            set
            {
                mergeableObj.SetActive(value);
            }
        }

        public PlayerBattleSquad Squad
        {
            get => _squad;
            set => _squad = value;
        }

        public void Highlight(bool show)
        {
            highlightObj.SetActive(show);
        }

        /// <summary>
        /// 开始拖动本阵位的小队：抬起小队
        /// </summary>
        public void OnSelect()
        {
            // The lift is added in world space, and BackToOrigin undoes it.
            _squad.transform.position += Vector3.up * SELECT_HEIGHT;
        }

        /// <summary>
        /// 小队放回本阵位
        /// </summary>
        public void BackToOrigin()
        {
            // Setting the grid's local position also cancels the lift from OnSelect.
            _squad.transform.localPosition = transform.localPosition;
        }

        /// <summary>
        /// 接收另一个阵位拖来的小队：空阵位移动，同兵种同等级合成高一级的小队，其他情况交换，然后存档
        /// </summary>
        public void ReceiveSquad(PlayerBattleSquad squad)
        {
            // The data of both cells is fetched by their row and column before any change.
            BattleGrid fromGrid = squad.BattleGrid;
            var playerDataManager = SingletonMonoBehaviour<PlayerDataManager>.Instance;
            PlayerGridData fromData = playerDataManager.GetGrid(fromGrid.row, fromGrid.col);
            PlayerGridData toData = playerDataManager.GetGrid(row, col);

            // The empty cell takes the squad, and the source cell is cleared.
            if (_squad == null)
            {
                toData.Swap(fromData);
                fromGrid.Squad = null;
                PlaceSquad(squad);
            }
            else if (toData.CanMerge(fromData))
            {
                // Merging writes the result into this cell's data; both old squads are destroyed
                // and a new one is built from that data.
                toData.Merge(fromData);
                var troop = (PlayerBattleTroop) squad.troop;
                troop.DestroySquad(squad);
                troop.DestroySquad(_squad);
                troop.AddNewSquad(toData, true);
            }
            else
            {
                // The swap hands this cell's squad to the source cell.
                toData.Swap(fromData);
                fromGrid.PlaceSquad(_squad);
                PlaceSquad(squad);
            }

            // Every branch changes grid data, so the save runs in all three.
            playerDataManager.SaveData();
        }

        /// <summary>
        /// Sets the links both ways and snaps the squad to this cell.
        /// </summary>
        private void PlaceSquad(PlayerBattleSquad squad)
        {
            _squad = squad;
            squad.BattleGrid = this;
            squad.transform.localPosition = transform.localPosition;
        }
    }
}
