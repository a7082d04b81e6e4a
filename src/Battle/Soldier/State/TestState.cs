/*
 * Keeps the soldier standing without changing its animation; with a float.MaxValue duration and an
 * empty OnTimeEnd, it never acts on its own.
 */
using UnityEngine;

namespace Battle.Soldier.State
{
    /// <summary>
    /// 测试用状态：原地不动
    /// </summary>
    public class TestState : BaseSoldierState<BaseSoldier>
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
        }

        public override void DoBeforeLeaving()
        {
        }
    }
}
