/*
 * Evaluates a cubic Bézier curve; t = 0.5 gives (p0 + 3p1 + 3p2 + p3) / 8.
 */
using UnityEngine;

namespace RenteNor.Utils
{
  public class BezierUtils
  {
    /// <summary>
    /// 三次贝塞尔曲线上 t（0 到 1）处的点
    /// </summary>
    public static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
      float u = 1 - t;

      return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
    }
  }
}
