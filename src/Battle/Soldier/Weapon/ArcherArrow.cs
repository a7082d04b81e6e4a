/*
 * Arrow driven by the rigidbody's own velocity. Each frame it points along its motion, and once it
 * lands, by reaching y 0 or touching Ground, it damages one random opponent near the landing point
 * and destroys itself.
 */
using UnityEngine;

namespace Battle.Soldier.Weapon
{
    public class ArcherArrow : ThrowableWeapon
    {
        private Rigidbody _rigidBody;
        private bool _ended;


        private void Update()
        {
            if (_rigidBody == null)
            {
                _rigidBody = GetComponent<Rigidbody>();
            }

            // Faces along the current velocity so the arrow tilts as it rises and falls.
            transform.forward = _rigidBody.velocity.normalized;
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
            // Reaching the ground and touching it can come in one step; the arrow hits once.
            if (_ended)
            {
                return;
            }
            _ended = true;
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
