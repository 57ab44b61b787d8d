// Stand-in for UnityEngine.LayerMask: a 32-bit layer mask with Unity's built-in layer names; a new name
// given to NameToLayer takes the next free user layer (8..31) and keeps it for the rest of the run.
namespace UnityEngine
{
    /// <summary>
    /// Maps layer names to numbers and masks; unlike Unity, where NameToLayer gives -1 and GetMask
    /// skips a name the project's layers lack, an unknown name claims a layer here.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                int free = -1;
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == layerName) return i;
                    if (free < 0 && i >= 8 && names[i] == null) free = i;
                }
                if (free >= 0) names[free] = layerName;
                return free;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (names) return layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
