/*
 * Projectile base that computes a launch velocity for the rigidbody so that the projectile reaches
 * a target point. When it touches Ground it calls Attack, which subclasses override, and it offers
 * a helper that places a short-lived effect at ground level.
 */
using UnityEngine;

namespace Battle.Soldier.Weapon
{
    public class ThrowableWeapon : BaseWeapon
    {

        /// <summary>
        /// 武器攻击范围
        /// </summary>
        public float attackRange = 3;
        private float _horizontalVelocity = 18;
        private float _verticalVelocity;

        #region Publics

        public virtual void Move(Vector3 targetPosition, float horizontalVelocity = 18)
        {
            _horizontalVelocity = horizontalVelocity;
            Vector3 path = targetPosition - transform.position;

            var dst2D = new Vector2(path.x, path.z);
            // Flight time from flat distance at constant horizontal speed.
            float time = dst2D.magnitude / _horizontalVelocity;
            // Physics.gravity.y is negative, so the second term adds upward speed. For a target 18
            // units away at equal height with speed 18, time is 1 s and the vertical speed is 0 +
            // 9.81 × 0.5 = 4.905 with the default gravity.
            _verticalVelocity = path.y / time - Physics.gravity.y * time * 0.5f; //竖直方向合适的速度 == 初速度 - 加速度 * 时间
            var targetAngle = Mathf.Atan2(dst2D.y, dst2D.x);
            // Splits the horizontal speed along the flat direction to the target; this works only
            // if the rigidbody uses gravity.
            GetComponent<Rigidbody>().velocity =
                new Vector3(_horizontalVelocity * Mathf.Cos(targetAngle), _verticalVelocity, 
                    _horizontalVelocity * Mathf.Sin(targetAngle));
        }

        #endregion


        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Ground"))
            {
                Attack();
            }
        }

        protected void CreateGroundedEffect(GameObject effect, float height = 0.1f, float duration = 1f)
        {
            Vector3 hitPos = transform.position;
            hitPos.y = height;
            // Instantiates a copy, so the passed prefab is left unchanged.
            effect = Instantiate(effect);
            effect.transform.position = hitPos;
            Destroy(effect, duration);
        }
    }
}
