/*
 * Ranged soldier with a fixed 20-unit attack range. Once its cooldown allows, it fires an arrow at
 * a random living soldier of the opposing troop. The arrow gets a 1.5-unit hit radius and a
 * horizontal speed of 16, and base.Attack starts the cooldown only when a target is found.
 */
using Battle.Soldier.Weapon;
using DG.Tweening;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier
{
    //弓箭手
    public class ArcherSoldier : BaseSoldier
    {
        public Transform ArrowEmissionPoint;

        protected override void Awake()
        {
            base.Awake();
            attackRange = 20f; // 远攻
        }

        public override void Attack()
        {
            if (!CanAttack())
            {
                return;
            }

            Shoot();
        }

        public void Shoot()
        {
            currentTarget = this.Troop.OpponentTroop.RandomSoldier(this);
            if (currentTarget != null && !currentTarget.Dead)
            {
                base.Attack();
                var arrowGo = Instantiate(Global.Instance.archerArrow,
                    ArrowEmissionPoint.position, Quaternion.identity);

                var archerArrow = arrowGo.AddComponent<ArcherArrow>();
                archerArrow.attachingSoldier = this;
                archerArrow.attackRange = 1.5f;
                // Launches at the target's position when fired; later movement of the target is
                // not tracked.
                archerArrow.Move(currentTarget.transform.position, 16f);
            }
        }
    }
}
