using UnityEngine;

namespace Battle.Soldier.Weapon
{
    public class ArcherArrow : ThrowableWeapon
    {
        private Rigidbody _rigidBody;


        private void Update()
        {
            if (_rigidBody == null)
            {
                _rigidBody = GetComponent<Rigidbody>();
            }

            transform.eulerAngles = _rigidBody.velocity.normalized;
        }

        private void FixedUpdate()
        {
            if (transform.position.y <= 0)
            {
                DoAttack();
            }
        }

        private void DoAttack()
        {
            BaseSoldier survivor =
                attachingSoldier.Troop.OpponentTroop.RandomSoldier(transform.position, attackRange);
            if (survivor != null)
            {
                survivor.OnAttacked(attachingSoldier);
            }

            Destroy(gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Ground"))
            {
                DoAttack();
            }
        }
    }
}
