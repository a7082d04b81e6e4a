/*
 * Describes the starting state read from JSON: which grid cells open with a squad, with that
 * squad's color index and level, and the coins given at first launch.
 */
using System;
using UnityEngine;
namespace Config
{
    [Serializable]
    public class GridConfig
    {
        public int col;
        public int row;
        public int squadId;
        public int colorIndex;
        public int level;
    }

    [Serializable]
    public class GameInitializeTemplate
    {
        public GridConfig[] defaultOpenGrids;
        
        public int firstGiveCoin;
    }
}
