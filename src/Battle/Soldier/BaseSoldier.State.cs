/*
 * Integer ids of the soldier states, passed to ChangeState by the state classes to switch state.
 */
namespace Battle.Soldier
{
    public partial class BaseSoldier
    {
        /// <summary>
        /// 士兵状态机中注册的状态类型
        /// </summary>
        public static class State
        {
            public const int Idle = 1;
            public const int Move = 2;
            public const int Attack = 3;
        }
    }
}
