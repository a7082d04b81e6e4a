// Stand-in for the Unity engine (UnityEngine rendering, effects and gizmos): nothing is drawn. Shaders are
// names, materials hold the properties set on them, sprites and textures hold their sizes, renderers hold
// their materials and sort order, a particle system only knows whether it plays, Gizmos do nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        /// <summary>
        /// Unity's Shader.Find returns null for a name it does not know. This stub never does: any
        /// name gives a cached Shader of that name, made on first request.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader shader) || shader == null)
                s_Shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        // A unique id per property name, the same for the whole run.
        public static int PropertyToID(string name)
        {
            if (!s_PropertyIds.TryGetValue(name, out int id))
                s_PropertyIds[name] = id = s_PropertyIds.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        private Dictionary<int, object> m_Properties = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Properties = new Dictionary<int, object>(source.m_Properties);
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value) => m_Properties[Shader.PropertyToID(name)] = value;
        public void SetFloat(string name, float value) => m_Properties[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => m_Properties[Shader.PropertyToID(name)] = value;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        // pivot is relative to the rect (0..1) as given; Sprite.pivot is in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite
            {
                texture = texture, rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;
        private int m_SortingOrder;

        public Material sharedMaterial { get => m_Material; set => m_Material = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class Light : Behaviour
    {
        private float m_Intensity = 1f;

        public float intensity { get => m_Intensity; set => m_Intensity = value; }
    }

    // A looping system (Unity's default): it plays from Play until Stop, or until its object is deactivated.
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !gameObject.activeInHierarchy)
                    m_Playing = false;
                return m_Playing;
            }
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.m_Playing = system.gameObject.activeInHierarchy;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.m_Playing = false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
