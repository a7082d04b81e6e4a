/*
 * Computes the six frustum planes of the main camera once, when the component starts.
 */
using UnityEngine;

namespace Camera
{
    public class CameraFrustum : MonoBehaviour
    {
        private void Start()
        {
            GeometryUtility.CalculateFrustumPlanes(UnityEngine.Camera.main);
        }
    }
}
