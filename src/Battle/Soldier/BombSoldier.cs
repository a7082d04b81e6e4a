/*
 * Ranged soldier that lobs a bomb at a random opposing soldier once its cooldown allows. If the
 * opposing troop returns no soldier, it returns before base.Attack, so the cooldown is kept. The
 * bomb uses this soldier's attackRange as its blast radius.
 */
using Battle.Soldier.Weapon;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier
{
    public class BombSoldier : BaseSoldier
    {
        public Transform bombEmissionPoint;

        public override void Attack()
        {
            if (!CanAttack())
            {
                return;
            }
            
            BaseSoldier survivor = this.Troop.OpponentTroop.RandomSoldier(this);
            if (survivor == null)
            {
                return;
            }

            base.Attack();

            var bomb = Instantiate(Global.Instance.bombPrefab, bombEmissionPoint.position, Quaternion.identity)
                .GetComponent<Weapon.Bomb>();

            bomb.attachingSoldier = this;
            bomb.attackRange = attackRange;
            // Uses ThrowableWeapon's default horizontal speed of 18.
            bomb.Move(survivor.transform.position);
        }
    }
}
