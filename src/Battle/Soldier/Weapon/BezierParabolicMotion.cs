/*
 * Moves an object along a quadratic Bezier curve from startPosition toward targetPosition, through
 * a control point at height 10. Each frame it eases t toward 1, and at 0.9 it invokes the callback
 * and removes itself.
 */
using System;
using UnityEngine;

namespace Battle.Soldier.Weapon
{
    public class BezierParabolicMotion : MonoBehaviour
    {
        public Vector3 startPosition;
        public Vector3 targetPosition;
        public Action moveCompleteCallBack;

        private Vector3 _centerPosition;
        private float _motionCoefficient;
        
        private void Start()
        {
            // The control point height is absolute, not relative to the endpoints.
            _centerPosition = new Vector3(0,10, 0); //手动调节中央点高度来调节抛物线高度
            Vector3 centerPosition = (startPosition + targetPosition) * 0.5f;
            _centerPosition.x = centerPosition.x;
            _centerPosition.z = centerPosition.z;

            _motionCoefficient = 0; //插值运动百分比
        }

        private void Update()
        {
            Move();
        }

        private void Move()
        {
            // Closes 10% of the remaining gap each frame, so t is 1 − 0.9ⁿ after n frames and
            // crosses 0.9 on frame 22; the duration depends on frame rate.
            _motionCoefficient = Mathf.Lerp(_motionCoefficient, 1, 0.1f);
            transform.position = GetNextPositionByBezier(_motionCoefficient);

            if (_motionCoefficient >= 0.9f) //0.9这个数字看实际效果自己调
            {
                moveCompleteCallBack?.Invoke();
                // Removes only this component, so the object stays where it is: at t 0.9, which is
                // 0.01 start + 0.18 control + 0.81 target.
                Destroy(this);
            }
        }

        //贝塞尔二次曲线公式
        private Vector3 GetNextPositionByBezier(float t)
        {
            return Mathf.Pow(1 - t, 2) * startPosition + 2 * t * (1 - t) * _centerPosition + Mathf.Pow(t, 2) * targetPosition;
        }

    }
}
