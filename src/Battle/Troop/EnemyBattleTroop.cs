/*
 * Builds the enemy side from one squad resource. The squad is placed 4.5 units forward inside the
 * enemy container, and every soldier gets the same randomly chosen enemy material.
 */
using Battle.Soldier;
using Battle.Squad;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Troop
{
    public class EnemyBattleTroop : BattleTroop
    {
        public EnemySoldierContainer EnemySoldierContainer;
        private readonly Vector3 _positionOffset = new Vector3(0f, 0f, 4.5f);

        public override void Init()
        {
            // Points the shared SoldierContainer field at the enemy container.
            SoldierContainer = EnemySoldierContainer;
            base.Init();
        }

        public void Init(string squadID)
        {
            EnemySoldierContainer.Init();
            IsPlayer = false;
            var materialIndex = Random.Range(0, Global.Instance.enemySoldiersMaterials.Length);
            BattleSquad battleSquad = CreateSquad<BattleSquad>("Data/Squads/Enemy/" + squadID,
                EnemySoldierContainer.transform, Vector3.zero + _positionOffset, materialIndex, false, false)
                .GetComponent<BattleSquad>();
            battleSquad.troop = this;
            battleSquad.Init();
            EnemySoldierContainer.Init(battleSquad);
            // The squad and the container are set up first; OnAddSquad then registers the soldiers
            // in the troop's list and id map.
            Init();
            OnAddSquad(battleSquad);
        }
    }
}
