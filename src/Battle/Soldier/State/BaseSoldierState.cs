/*
 * Base for soldier states: it exposes the soldier that owns the state machine and sends animation
 * calls to it. Reenter and FixedUpdate do nothing unless a state overrides them.
 */
using System;
using StateMachine;

namespace Battle.Soldier.State
{
    public abstract class BaseSoldierState<T> : BaseTimeState<T> where T : BaseSoldier
    {
        protected T Owner
        {
            get { return StateMachine.Owner; }
        }

        public override void Reenter()
        {
        }

        protected void PlayAnimation(int aniIndex, Action endAction = null)
        {
            Owner.PlayAnimation(aniIndex, endAction);
        }

        public override void DoBeforeEntering()
        {
            base.DoBeforeEntering();
        }

        public override void FixedUpdate()
        {
        }
    }
}
