/*
 * Abstract base for the states of an FSMStateMachine<T>. Subclasses supply the entry, exit,
 * re-entry and update hooks, and SetStateMachine gives them the owning machine.
 */
namespace StateMachine
{
    public abstract class BaseState<T> : IState<T>
    {
        protected FSMStateMachine<T> StateMachine;
        public abstract void Reenter();

        public abstract void DoBeforeLeaving();

        public abstract void DoBeforeEntering();
        public abstract void Update();

        public abstract void FixedUpdate();

        public void SetStateMachine(FSMStateMachine<T> stateMachine)
        {
            this.StateMachine = stateMachine;
        }
    }
}
