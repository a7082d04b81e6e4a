/*
 * Moves its GameObject along a cubic Bézier curve from its starting point to targetPosition within
 * two seconds. At the end it calls EndCallback and then removes this component.
 */
using UnityEngine;

namespace Camera
{
    public class BezierMoveTo : MonoBehaviour
    {
        public Vector3 startPosition;
        public Vector3 targetPosition;
        public Vector3 controlPoint1;
        public Vector3 controlPoint2;
        private float _runningTime = 0f;
        public System.Action EndCallback;

        private void Start()
        {
            startPosition = transform.position;
            // The first control point is the start point lowered to two thirds of its height. The
            // second is the sum of the start point dropped to y 0 and the target, scaled by 2/3.
            controlPoint1 = startPosition + Vector3.down * startPosition.y / 3;
            controlPoint2 = (startPosition + Vector3.down * startPosition.y + targetPosition) * 2 / 3;
        }

        private void Update()
        {
            // Takes the fourth root of half the elapsed time, so the move is fast early and slows
            // near the end: t is 0.5 after 0.125 s and reaches 1 at 2 s.
            float t = Mathf.Pow(_runningTime / 2, 0.25f);
            if (t > 1) t = 1;
            Vector3 point = RenteNor.Utils.BezierUtils.CalculateCubicBezierPoint(t, startPosition, controlPoint1,
                controlPoint2, targetPosition);
            transform.position = point;
            transform.LookAt(point);
            if (t >= 1)
            {
                if (EndCallback != null) EndCallback();
                Destroy(this);
            }

            _runningTime += Time.deltaTime;
        }
    }
}
