/*
 * Flies an arrow along a parabola computed by hand toward endPosition and damages the first
 * non-friendly soldier it touches. Start derives a constant horizontal speed, the flight time and
 * an upward launch speed from the start and end points. FixedUpdate then places the rigidbody from
 * elapsed time and aims the Capsule child along the curve. The arrow is destroyed when it drops
 * below y 0, after 10 seconds, or when it touches an enemy soldier or the ground. endPosition,
 * speed and Soldier must be set before Start runs.
 */
using System;
using DG.Tweening;
using RenteNor.Singleton;
using UnityEngine;

namespace Battle.Soldier
{
    //抛物线移动
    public class ArcherArrowMove : MonoBehaviour
    {
        /// <summary>
        /// Shooter; its IsFriend decides which soldiers are hit, and it is passed to OnAttacked as
        /// the attacker.
        /// </summary>
        public BaseSoldier Soldier;
        public Vector3 endPosition;
        public float angle;
        public float speed;
        private Vector3 _startPosition;
        private float _horizontalSpeed;
        private Vector3 _horizontalDirection;
        private float _verticalSpeed;
        private float _height;
        private float _totalTime;
        private float _currentTime;
        /// <summary>
        /// Set by End so that the later checks in the same step, and any trigger after it, do
        /// nothing.
        /// </summary>
        private bool _ended;
        private Transform _capsule;
        private Rigidbody _rigidbody;

        private void Start()
        {
            _capsule = transform.Find("Capsule");
            _rigidbody = GetComponent<Rigidbody>();
            _startPosition = transform.position;
            Vector3 horizontalDistance = endPosition - _startPosition;
            // Only the flat distance counts toward flight time; height difference is ignored.
            horizontalDistance.y = 0;
            float distance = horizontalDistance.magnitude;
            _horizontalDirection = horizontalDistance.normalized;
            _horizontalSpeed = speed;
            // Flight time is flat distance over speed; for example, 32 units at speed 16 gives 2
            // s.
            _totalTime = distance / _horizontalSpeed;
            // Launch speed chosen so the arc peaks at half time. With 2 s and gravity 9.8 it is
            // 9.8 up, the apex is 4.9 above the start at 1 s, and the arrow is back at start
            // height at 2 s.
            _verticalSpeed = gravity * (_totalTime / 2);
            _height = 0.5f * gravity * (_totalTime / 2) * (_totalTime / 2);
            _startTime = Time.time;
        }

        private void End()
        {
            _ended = true;
            Destroy(gameObject);
        }

        private void FixedUpdate()
        {
            #region 1.计算位置

            // Height above the start after _currentTime seconds of flight; endPosition.y plays no
            // part.
            float verticalDistance = _verticalSpeed * _currentTime - 0.5f * gravity * _currentTime * _currentTime;

            Vector3 position = transform.position;
            position.x = _startPosition.x + _currentTime * _horizontalSpeed * _horizontalDirection.x;
            position.z = _startPosition.z + _currentTime * _horizontalSpeed * _horizontalDirection.z;
            position.y = _startPosition.y + verticalDistance;
            _rigidbody.MovePosition(position);

            #endregion

            #region 2.计算朝向

            // Vertical velocity at this moment; with the constant horizontal speed it gives the
            // slope of the curve.
            float dy = _verticalSpeed - gravity * _currentTime;
            float dx = _horizontalSpeed;
            float rotation = Mathf.Atan2(dy, dx) * Mathf.Rad2Deg;
            // Tilt measured from straight up, used as the capsule's X Euler angle.
            float zRotation = 90 - rotation;

            float tdx = endPosition.x - transform.position.x;
            float tdz = endPosition.z - transform.position.z;
            // Heading toward the target from the current position, so the arrow keeps facing it in
            // the horizontal plane.
            float yRotation = Mathf.Atan2(tdx, tdz) * Mathf.Rad2Deg;
            _capsule.localRotation = Quaternion.Euler(zRotation, yRotation, 0);

            #endregion

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so time advances once per
            // physics step.
            _currentTime += Time.deltaTime;
            if (position.y < 0 && !_ended)
            {
                End();
            }

            // Timeout measured from Start, whatever the flight time.
            if ((Time.time - _startTime) > 10 && !_ended)
            {
                End();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (_ended)
            {
                return;
            }
            if (other.CompareTag("Soldier"))
            {
                BaseSoldier targetSoldier = other.GetComponent<BaseSoldier>();
                // Friendly soldiers are ignored and the arrow keeps flying.
                if (!Soldier.IsFriend(targetSoldier))
                {
                    targetSoldier.OnAttacked(Soldier);
                    End();
                }
                //射击了队友

            }
            else if (other.CompareTag("Ground"))
            {
                End();
            }
            else
            {
                Debug.Log(other);
            }
        }

        public float gravity = 9.8f;
        private float _startTime;
    }
}
