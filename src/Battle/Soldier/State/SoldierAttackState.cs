/*
 * Runs a soldier's attack loop: each Update re-picks the nearest opponent when the target is
 * missing or dead, goes Idle when none is left, hands over to Move when the target is beyond
 * attackDistance, and otherwise lets the base timer run. When that timer, whose length is
 * attackRecoverTime, ends, it plays the attack animation, attacks and restarts the timer.
 */
using UnityEngine;

namespace Battle.Soldier.State
{
    /// <summary>
    /// 攻击：从敌方队伍取一个活着的目标，不在攻击距离内就去移动状态，
    /// 在攻击距离内每隔attackRecoverTime攻击一次；敌方全部死亡后待机
    /// </summary>
    public class SoldierAttackState : BaseSoldierState<BaseSoldier>
    {
        protected override float GetDuration()
        {
            return Owner.attackRecoverTime;
        }

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();
            // The soldier stands still while attacking.
            Owner.MoveDirection = Vector3.zero;
        }

        public override void Update()
        {
            BaseSoldier target = Owner.currentTarget;
            if (target == null || target.Dead)
            {
                target = Owner.Troop.OpponentTroop.FindNearestSoldier(Owner);
                Owner.currentTarget = target;
            }

            if (target == null)
            {
                Owner.ChangeState(BaseSoldier.State.Idle);
                return;
            }

            if (Owner.DistanceWith(target) > Owner.attackDistance)
            {
                Owner.ChangeState(BaseSoldier.State.Move);
                return;
            }

            // Reached only in range, so the recovery timer advances only while the soldier can
            // strike.
            base.Update();
        }

        protected override void OnTimeEnd()
        {
            PlayAnimation(Global.ATTACK_ANI);
            Owner.Attack();
            // 重新计时，等待下一次攻击
            Reset();
        }

        public override void DoBeforeLeaving()
        {
        }
    }
}
