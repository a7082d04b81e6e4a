/*
 * Bomb behaviour that runs when the thrown bomb touches Ground. It shows a 1-second explosion
 * effect at ground level and damages every opposing soldier within attackRange. Each soldier still
 * alive, active and on the ground is then knocked away from the blast with a jump.
 */
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Singleton;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Battle.Soldier.Weapon
{
    /// <summary>
    /// 轰炸兵被轰炸生成的炸弹
    /// </summary>
    public class Bomb : ThrowableWeapon
    {
        protected override void Attack()
        {
            // Destroy takes effect at the end of the frame, so the rest of this method still runs.
            Destroy(gameObject);

            CreateGroundedEffect(Global.Instance.bombEffect, 0.1f);

            BaseSoldier[] survivors =
                attachingSoldier.Troop.OpponentTroop.FindAllSoldiersInAttackRange(transform.position, attackRange);
            if (survivors.Length == 0)
            {
                return;
            }

            base.Attack();
            foreach (BaseSoldier soldier in survivors)
            {
                // Damage comes first, so soldiers killed here fail the Dead check and are not
                // thrown.
                soldier.OnAttacked(attachingSoldier);
                
                Vector3 distance = soldier.transform.position - transform.position;
                // Flat offset from the blast; the jump below moves twice this, so a soldier 1.5
                // units east ends up 3 units further east.
                distance.y = 0;

                if (soldier.transform.position.y <= 0.05f && !soldier.Dead && soldier.isActiveAndEnabled)
                {
                    soldier.gameObject.GetComponent<Rigidbody>()
                        .DOJump(distance * 2, 2, 1, 0.7f)
                        .OnComplete(() =>
                        {
                            if (!soldier.isActiveAndEnabled)
                            {
                                return;
                            }

                            // Absolute move back to y 0 after landing, in case the jump ended off
                            // the ground.
                            soldier.transform.DOMoveY(0, 0.35f).OnComplete(() =>
                            {
                                if (!soldier.isActiveAndEnabled)
                                {
                                    return;
                                }

                                // Sets local height to 0 at once, after the tween.
                                soldier.transform.DOLocalMoveY(0, 0);
                            });
                        })
                        .SetRelative();
                }
            }
        }
    }
}
