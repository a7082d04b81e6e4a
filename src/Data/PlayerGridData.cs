/*
 * One saved grid cell: position, squad, level and whether it is unlocked. A squadId of 0 marks an
 * empty cell. Merging two equal squads raises this cell's level and empties the other one.
 * Swapping trades squad and level while position and opened stay put.
 */
using System;
using UI.Utils;
using RenteNor.Singleton;
using UnityEngine;

namespace Data
{

    [Serializable]
    public class PlayerGridData
    {
        public int col;
        public int row;
        public int squadId;
        public int level;
        public bool opened;

        /// <summary>
        /// True only when both cells are open, this cell holds a squad below the max level, and
        /// both hold the same squad at the same level.
        /// </summary>
        public bool CanMerge(PlayerGridData other)
        {
            return opened && other.opened && squadId != 0 && level < Global.MAX_SOLDIER_LEVEL && squadId == other.squadId &&
                   level == other.level;
        }

        public void Merge(PlayerGridData other)
        {
            if (!CanMerge(other))
            {
                return;
            }
            
            // Reported before the other cell is cleared, while its squadId is still set.
            SingletonMonoBehaviour<DailyTaskManager>.Instance.UpdateProgress(DailyTaskManager.TaskType.MergeSoldier, 1,
               other.squadId);
            other.squadId = 0;
            other.level = 0;
            level++;
        }
        
        public void Swap(PlayerGridData other)
        {
            var otherSquad = other.squadId;
            var otherLevel = other.level;
            
            other.squadId = this.squadId;
            other.level = this.level;
            this.squadId = otherSquad;
            this.level = otherLevel;
        }

        public int GetSquadId()
        {
            return squadId;
        }

        public string GetSquadFileStr()
        {
            // Squad 3 at level 2 gives "32"; names stay distinct only while level is 0 to 9.
            return $"{squadId * 10 + level}";
        }

        public bool IsEmpty()
        {
            return opened && squadId == 0;
        }
    }
}
