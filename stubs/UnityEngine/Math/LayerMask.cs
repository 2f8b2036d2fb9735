// Stand-in for Unity's LayerMask (not the engine): a 32-bit layer mask and a layer-name table filled on first use.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] table = new string[32];
        private int mask;

        static LayerMask() { new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }.CopyTo(table, 0); }

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

        /// <summary>
        /// A name not yet in the table is stored in the first null slot, and that index is
        /// returned, so an unknown name creates a layer here. Unity returns -1 for a layer name the
        /// project does not define.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (table)
            {
                int free = -1;
                for (int i = 0; i < 32; i++)
                {
                    if (table[i] == layerName)
                    {
                        return i;
                    }
                    if (free < 0 && table[i] == null)
                    {
                        free = i;
                    }
                }
                if (free >= 0)
                {
                    table[free] = layerName;
                }
                return free;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string name in layerNames ?? new string[0])
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }
    }
}
