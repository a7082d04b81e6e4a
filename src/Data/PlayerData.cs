/*
 * Serializable player save holding the level, coins, ad counters and grid cells. GetGrid finds a
 * cell by row and column with a linear scan, or by a flat index. A lazily built table turns that
 * index into row and column in row-major order.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    [Serializable]
    public class PlayerData
    {
        public PlayerGridData[] playerGridDatas;
        public int currentLevel;
        public int coin;
        public int watchAdsCount;
        public int currentFightAdCount;
        public int continueUnwatchAdsCount;
        public int fightCountNumber;
        /// <summary>
        /// Private and a dictionary, so JsonUtility leaves it out of saves; it is rebuilt on the
        /// first index lookup after loading.
        /// </summary>
        private Dictionary<int, int[]> _grids;
        public int fightAdLevel = 1;

        public int[] bestGoodsState = new int[3];


        /// <summary>
        /// Returns null when no cell has that position.
        /// </summary>
        public PlayerGridData GetGrid(int row, int col)
        {
            foreach(var gridData in playerGridDatas)
            {
                if (gridData.row == row && gridData.col == col)
                {
                    return gridData;
                }
            }

            return null;
        }
        
        public PlayerGridData GetGrid(int index)
        {
            var rowAndCol = GetRowAndCol(index);
            return GetGrid(rowAndCol[0], rowAndCol[1]);
        }

        /// <summary>
        /// The index counts across each row first: with 5 columns, index 7 is row 1, column 2.
        /// </summary>
        private void InitGrids()
        {
            if (this._grids != null)
            {
                return;
            }
            
            this._grids = new Dictionary<int, int[]>();
            int count = 0;
            for (int row = 0; row < Global.GRID_ROWS; row++)
            {
                for (int col = 0; col < Global.GRID_COLS; col++)
                {
                    this._grids.Add(count, new[] {row, col});
                    count++;
                }
            }
        }

        /// <summary>
        /// An index outside 0 to GRID_ROWS*GRID_COLS-1 throws KeyNotFoundException.
        /// </summary>
        private int[] GetRowAndCol(int index)
        {
            this.InitGrids();
            return this._grids[index];
        }
    }
}
