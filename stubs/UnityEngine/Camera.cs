// Stand-in for the Unity engine (UnityEngine): Camera, a perspective projection from its transform
// (looking along +z, vertical fieldOfView, aspect of the Screen) mapping world, viewport and
// screen points; nothing is rendered. GeometryUtility gives its frustum planes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float aspect => (float)Screen.width / Screen.height;

        public Camera() { all.Add(this); }

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                foreach (var c in all)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera") && !c.gameObject.IsAsset) return c;
                return null;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        /// <summary>x, y in 0..1 across the view; z is the depth along the camera's forward axis.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalf;
            return new Vector3(0.5f + 0.5f * p.x / (p.z * t * aspect), 0.5f + 0.5f * p.y / (p.z * t), p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float t = TanHalf, d = position.z;
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * t * aspect * d, (position.y - 0.5f) * 2f * t * d, d);
            return transform.position + transform.rotation * p;
        }

        /// <summary>Pixels from the bottom-left corner of the Screen; z is the depth along the camera's forward axis.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(start, start - transform.position);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes of the camera's view (left, right, bottom, top, near, far), normals pointing inside.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Quaternion q = t.rotation;
            Vector3 pos = t.position, forward = q * Vector3.forward;
            float v = (float)Math.Tan(camera.fieldOfView * Mathf.Deg2Rad * 0.5f), h = v * camera.aspect;
            return new[]
            {
                new Plane(q * new Vector3(1, 0, h), pos), new Plane(q * new Vector3(-1, 0, h), pos),
                new Plane(q * new Vector3(0, 1, v), pos), new Plane(q * new Vector3(0, -1, v), pos),
                new Plane(forward, pos + forward * camera.nearClipPlane), new Plane(-forward, pos + forward * camera.farClipPlane)
            };
        }
    }
}
