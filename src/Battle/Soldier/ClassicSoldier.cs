/*
 * Melee soldier that, once its cooldown allows, damages a random opposing soldier at once, with no
 * projectile.
 */
namespace Battle.Soldier
{
    public class ClassicSoldier : BaseSoldier
    {
        public override void Attack()
        {
            if (!CanAttack())
            {
                return;
            }

            BaseSoldier target = Troop.OpponentTroop.RandomSoldier(this);
            if (target != null)
            {
                base.Attack();
                target.OnAttacked(this);
            }
        }
    }
}
