/*
 * Holds the soldier still with the idle animation; with a float.MaxValue duration and an empty
 * OnTimeEnd, only an outside ChangeState leaves it.
 */
using UnityEngine;

namespace Battle.Soldier.State
{
    /// <summary>
    /// 待机：原地不动，播放待机动画
    /// </summary>
    public class SoldierIdleState : BaseSoldierState<BaseSoldier>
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
            Owner.MoveDirection = Vector3.zero;
            PlayAnimation(Global.IDLE_ANI);
        }

        public override void DoBeforeLeaving()
        {
        }
    }
}
