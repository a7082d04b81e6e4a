/*
 * Maps a world position to the point on the same camera ray at the depth of the canvas's first
 * child, which must exist and be a RectTransform.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class PositionConversionUtil
    {
        public static Vector3 WorldToCanvasPosition(UnityEngine.Camera camera, Canvas canvas, Vector3 position)
        {
            Vector3 viewport = camera.WorldToViewportPoint(position);  
            viewport.z = camera.WorldToViewportPoint(((RectTransform) canvas.transform.GetChild(0)).transform.position).z;
            return camera.ViewportToWorldPoint(viewport);
        }
    }
}
