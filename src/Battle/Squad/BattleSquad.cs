/*
 * Groups a fixed array of soldiers that belongs to one troop and forwards setup and attack calls
 * to every soldier in it. Init must run first, because it gives each soldier its link back to the
 * squad.
 */
using Battle.Grid;
using Battle.Soldier;
using Battle.Troop;
using DG.Tweening;
using Model;
using Model.ExcelDataModels;
using RenteNor.Singleton;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Battle.Squad
{
    public class BattleSquad : MonoBehaviour
    {
        public BaseSoldier[] _soldiers;
        public BattleTroop troop;

        public void Init()
        {
            foreach (BaseSoldier soldier in _soldiers)
            {
                // The back-reference is set before the soldier's own Init runs, so that Init can
                // already reach the squad.
                soldier.squad = this;
                soldier.Init();
            }
        }

        public void Attack()
        {
            foreach (var soldier in _soldiers)
            {
                soldier.Attack();
            }
        }

        public BaseSoldier RandomSoldier()
        {
            return _soldiers[Random.Range(0, _soldiers.Length)];
        }
    }
}
