/*
 * Keeps the player's battle cells, found among this object's children, in a flat array indexed by
 * row * Global.GRID_COLS + col. Init must run first: it fills the array, resets each cell's squad,
 * flags and highlight, and measures the cell spacing that GetBattleGridOfPos uses to map a
 * position to a cell. HighlightGrid remembers the one cell it lit so the next call can turn it
 * off. GetGridsBySquad matches cells by saved player grid data, not by the cells' own squads.
 */
using System.Collections.Generic;
using Battle.Soldier;
using Data;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Grid
{
    /// <summary>
    /// 玩家的7×7阵位，子物体中的BattleGrid按行列索引
    /// </summary>
    public class BattleGridContainer : MonoBehaviour, SoldierContainer
    {
        /// <summary>
        /// A slot stays null when no child has its row and column, and a later child with the same
        /// pair overwrites an earlier one.
        /// </summary>
        private readonly BattleGrid[] _grids = new BattleGrid[Global.GRID_ROWS * Global.GRID_COLS];
        private BattleGrid _highlightGrid;

        /// <summary>
        /// 相邻阵位中心的距离
        /// </summary>
        private float _gridSize;

        public void Init()
        {
            // Passing true also registers cells whose objects are inactive.
            foreach (BattleGrid grid in GetComponentsInChildren<BattleGrid>(true))
            {
                _grids[grid.row * Global.GRID_COLS + grid.col] = grid;
                grid.Squad = null;
                grid.Available = false;
                grid.Mergeable = false;
                grid.Highlight(false);
            }

            // Spacing is the distance from cell (0,0) to (0,1), so both must exist and the cells
            // are taken as evenly spaced.
            _gridSize = (GetGrid(0, 1).transform.position - GetGrid(0, 0).transform.position).magnitude;
        }

        public BattleGrid GetGrid(int row, int col)
        {
            return _grids[row * Global.GRID_COLS + col];
        }

        /// <summary>
        /// 水平位置落在哪个阵位的格子里，不在任何格子里返回null
        /// </summary>
        public BattleGrid GetBattleGridOfPos(Vector3 pos)
        {
            // Each cell covers a square of side _gridSize around its centre, height ignored; with
            // spacing 2, a point 0.8 off on x and 1.0 on z is inside. Edge points go to the first
            // cell in array order.
            float half = _gridSize / 2;
            foreach (BattleGrid grid in _grids)
            {
                Vector3 offset = grid.transform.position - pos;
                if (Mathf.Abs(offset.x) <= half && Mathf.Abs(offset.z) <= half)
                {
                    return grid;
                }
            }

            return null;
        }

        /// <summary>
        /// 只高亮grid一个阵位，grid为null时取消高亮
        /// </summary>
        public void HighlightGrid(BattleGrid grid, float duration)
        {
            if (_highlightGrid != null)
            {
                _highlightGrid.Highlight(false);
            }

            _highlightGrid = grid;
            if (grid != null)
            {
                grid.Highlight(true);
            }
        }

        /// <summary>
        /// 放着该兵种该等级小队的所有阵位
        /// </summary>
        public List<BattleGrid> GetGridsBySquad(int squadId, int level)
        {
            List<BattleGrid> grids = new List<BattleGrid>();
            foreach (BattleGrid grid in _grids)
            {
                // Reads saved data at the same row and column; returns an empty list when nothing
                // matches.
                PlayerGridData gridData = SingletonMonoBehaviour<PlayerDataManager>.Instance.GetGrid(grid.row, grid.col);
                if (gridData.squadId == squadId && gridData.level == level)
                {
                    grids.Add(grid);
                }
            }

            return grids;
        }

        public void ShowGrid()
        {
            foreach (BattleGrid grid in _grids)
            {
                grid.gameObject.SetActive(true);
            }
        }

        public void HideGrid()
        {
            foreach (BattleGrid grid in _grids)
            {
                grid.gameObject.SetActive(false);
            }
        }
    }
}
