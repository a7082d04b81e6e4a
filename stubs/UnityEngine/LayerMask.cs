// Stand-in for the Unity engine (UnityEngine): LayerMask over the layer table the host fills.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Starts empty, so "Default" gives -1 until AddLayer, while Unity predefines built-in
        /// layers.
        /// </summary>
        static readonly string[] names = new string[32];

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static void AddLayer(int index, string name) => names[index] = name;
        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
