/*
 * Magic projectile that runs when it touches Ground. It shows a 2-second effect at ground level
 * and damages every opposing soldier within attackRange, with no knockback.
 */
using DefaultNamespace;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier.Weapon
{
    /// <summary>
    /// 被法师生成的类似炸弹的法术，攻击所有人
    /// </summary>
    public class Magician : ThrowableWeapon
    {
        protected override void Attack()
        {
            Destroy(gameObject);
            CreateGroundedEffect(Global.Instance.magicianEffect, 0.1f, 2f);
            BaseSoldier[] survivors =
                attachingSoldier.Troop.OpponentTroop.FindAllSoldiersInAttackRange(transform.position, attackRange);
            if (survivors.Length == 0)
            {
                return;
            }

            base.Attack();
            foreach (BaseSoldier soldier in survivors)
            {
                soldier.OnAttacked(attachingSoldier);
            }
        }
    }
}
