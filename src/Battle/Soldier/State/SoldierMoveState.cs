/*
 * Walks the soldier toward its current target by setting MoveDirection each Update, and returns to
 * Attack once the target is in range, missing or dead.
 */
using UnityEngine;

namespace Battle.Soldier.State
{
    /// <summary>
    /// 移动：走向当前目标，进入攻击距离或目标死亡后回到攻击状态
    /// </summary>
    public class SoldierMoveState : BaseSoldierState<BaseSoldier>
    {
        protected override float GetDuration()
        {
            return float.MaxValue;
        }

        protected override void OnTimeEnd()
        {
        }

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();
            PlayAnimation(Global.MOVE_ANI);
        }

        public override void Update()
        {
            BaseSoldier target = Owner.currentTarget;
            // A null or dead target also goes to Attack, which picks a new target or goes Idle.
            if (target == null || target.Dead || Owner.DistanceWith(target) <= Owner.attackDistance)
            {
                Owner.ChangeState(BaseSoldier.State.Attack);
                return;
            }

            // 水平方向的单位向量，移动和转向在BaseSoldier的FixedUpdate中完成
            Vector3 direction = target.transform.position - Owner.transform.position;
            // Height is dropped so the soldier stays level; a target at (3, 5, 4) from the soldier
            // gives the direction (0.6, 0, 0.8).
            direction.y = 0;
            Owner.MoveDirection = direction.normalized;
        }

        public override void DoBeforeLeaving()
        {
            // Cleared so the next state does not inherit walking.
            Owner.MoveDirection = Vector3.zero;
        }
    }
}
