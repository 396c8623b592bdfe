// Stand-in for the engine's math types (layer masks), written for this project so that the
// game's scripts compile and run without the engine. Bit n of a mask stands for layer n; the
// layer names are a small fixed table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
        };

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The layer number of the name, or -1 when there is no such layer.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (layerName != null && layers.TryGetValue(layerName, out layer)) return layer;
            return -1;
        }

        /// <summary>The name of the layer, or "" when it has none.</summary>
        public static string LayerToName(int layer)
        {
            foreach (KeyValuePair<string, int> entry in layers)
            {
                if (entry.Value == layer) return entry.Key;
            }
            return "";
        }

        /// <summary>The mask with the bits of the named layers set; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() { return m_Mask.ToString(); }
    }
}
