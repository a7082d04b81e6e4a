/*
 * Gives access to the soldiers of a single enemy squad. Init(squad) must run first, because
 * squadList stays null until then and the parameterless Init does not create it. GetAllSoldiers
 * builds a new list on each call, combining the soldiers of every stored squad.
 */
using System.Collections.Generic;
using Battle.Squad;
using UnityEngine;

namespace Battle.Soldier
{
    public class EnemySoldierContainer : MonoBehaviour,SoldierContainer
    {
        List<BattleSquad> squadList;
     
        public List<BaseSoldier> GetAllSoldiers()
        {
            // A new list each call, so callers can change it without touching the squads.
            List<BaseSoldier> soldiers = new List<BaseSoldier>();
            foreach (BattleSquad battleSquad in squadList)
            {
                soldiers.AddRange(battleSquad._soldiers);
            }

            return soldiers;
        }

        public List<BattleSquad> GetAllSquads()
        {
            return squadList;
        }

        public void Init()
        {
            
        }
        public void Init(BattleSquad squad)
        {
            squadList = new List<BattleSquad>();
            squadList.Add(squad);
        }
    }
}
