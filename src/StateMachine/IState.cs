/*
 * A state receives its machine through SetStateMachine and is then driven by entry, leave, Update
 * and FixedUpdate calls.
 */
namespace StateMachine
{
    /// <summary>
    /// 状态机中的一个状态，由FSMStateMachine创建、切换和驱动
    /// </summary>
    public interface IState<T>
    {
        void SetStateMachine(FSMStateMachine<T> stateMachine);

        /// <summary>
        /// 已处于该状态时再次切换到该状态
        /// </summary>
        void Reenter();

        void DoBeforeEntering();

        void DoBeforeLeaving();

        void Update();

        void FixedUpdate();
    }
}
