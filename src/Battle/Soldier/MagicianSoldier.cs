/*
 * Caster soldier that throws a magic projectile at a random opposing soldier once its cooldown
 * allows. If no soldier is returned, it exits before base.Attack, so the cooldown is not used. The
 * projectile damages every opponent within this soldier's attackRange where it lands.
 */
using Battle.Soldier.Weapon;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier
{
    public class MagicianSoldier : BaseSoldier
    {
        public Transform magicEmissionPoint;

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

            var magician = Instantiate(Global.Instance.magicPrefab, magicEmissionPoint.position, Quaternion.identity)
                .GetComponent<Weapon.Magician>();
            magician.attachingSoldier = this;
            magician.attackRange = attackRange;
            magician.Move(survivor.transform.position);
        }
    }
}
