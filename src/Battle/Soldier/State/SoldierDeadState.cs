/*
 * On death, stops the soldier, reports it to BattleController at once and plays the death
 * animation, hiding the soldier's object when that animation ends; the timer never ends.
 */
using Battle.Controller;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier.State
{
    /// <summary>
    /// 死亡：通知战斗控制器（金币奖励、墓碑），播放死亡动画后离开战场
    /// </summary>
    public class SoldierDeadState : BaseSoldierState<BaseSoldier>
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
            SingletonMonoBehaviour<BattleController>.Instance.OnSoldierDead(Owner);
            // Captured into a local so the animation callback hides this soldier.
            BaseSoldier owner = Owner;
            PlayAnimation(Global.DIE_ANI, () => owner.gameObject.SetActive(false));
        }

        public override void DoBeforeLeaving()
        {
        }
    }
}
