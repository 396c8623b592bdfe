// Stand-in written for this project: the engine's rendering components and assets, inert.
// Nothing is drawn; renderers, materials, meshes, lights, text meshes, canvases and image
// effects only hold what is set on them. Like the engine, Renderer.material and MeshFilter.mesh
// give a component its own copy of a shared material or mesh the first time they are read.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    /// <summary>Inert shader: only its name.</summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        public Shader() { }

        /// <summary>A placeholder shader named after <paramref name="name"/> (the same one for the same name).</summary>
        public static Shader Find(string name)
        {
            string key = name ?? string.Empty;
            Shader shader;
            if (!s_Found.TryGetValue(key, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = key;
                s_Found[key] = shader;
            }
            return shader;
        }
    }

    /// <summary>Inert material: holds its shader and the properties set on it.</summary>
    public class Material : Object
    {
        Shader m_Shader;
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        // Stand-in: the renderer this material was instantiated for by Renderer.material.
        internal object instanceOwner;

        /// <summary>Stand-in convenience (the engine needs a shader): a material without one.</summary>
        public Material() { }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        /// <summary>A copy of <paramref name="source"/>'s shader, name and properties.</summary>
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            m_Shader = source.m_Shader;
            foreach (var pair in source.m_Colors) m_Colors[pair.Key] = pair.Value;
            foreach (var pair in source.m_Floats) m_Floats[pair.Key] = pair.Value;
            foreach (var pair in source.m_Vectors) m_Vectors[pair.Key] = pair.Value;
            foreach (var pair in source.m_Textures) m_Textures[pair.Key] = pair.Value;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        /// <summary>The "_Color" property; white until set.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }

        /// <summary>The colour set under <paramref name="name"/>; "_Color" defaults to white, others to clear.</summary>
        public Color GetColor(string name)
        {
            Color value;
            if (m_Colors.TryGetValue(name, out value)) return value;
            return name == "_Color" ? new Color(1f, 1f, 1f, 1f) : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 value;
            return m_Vectors.TryGetValue(name, out value) ? value : default(Vector4);
        }

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture value;
            return m_Textures.TryGetValue(name, out value) ? value : null;
        }

        public bool HasProperty(string name)
        {
            return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name)
                || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);
        }
    }

    /// <summary>Inert texture: only its size.</summary>
    public class Texture : Object
    {
        int m_Width;
        int m_Height;

        public Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>Inert sprite: an asset with a name.</summary>
    public class Sprite : Object
    {
        public Sprite() { }
    }

    /// <summary>
    /// An axis-aligned box given by its center and extents (half its size). Kept here with Mesh,
    /// whose bounds it is; the core's Collider.bounds uses it too.
    /// </summary>
    [System.Serializable]
    public struct Bounds : System.IEquatable<Bounds>
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f);
        }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        public Vector3 size
        {
            get { return new Vector3(m_Extents.x * 2f, m_Extents.y * 2f, m_Extents.z * 2f); }
            set { m_Extents = new Vector3(value.x * 0.5f, value.y * 0.5f, value.z * 0.5f); }
        }

        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }

        public Vector3 min
        {
            get { return new Vector3(m_Center.x - m_Extents.x, m_Center.y - m_Extents.y, m_Center.z - m_Extents.z); }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return new Vector3(m_Center.x + m_Extents.x, m_Center.y + m_Extents.y, m_Center.z + m_Extents.z); }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = new Vector3((max.x - min.x) * 0.5f, (max.y - min.y) * 0.5f, (max.z - min.z) * 0.5f);
            m_Center = new Vector3(min.x + m_Extents.x, min.y + m_Extents.y, min.z + m_Extents.z);
        }

        /// <summary>Grows the box to include <paramref name="point"/>.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            SetMinMax(
                new Vector3(System.Math.Min(lo.x, point.x), System.Math.Min(lo.y, point.y), System.Math.Min(lo.z, point.z)),
                new Vector3(System.Math.Max(hi.x, point.x), System.Math.Max(hi.y, point.y), System.Math.Max(hi.z, point.z)));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, otherLo = other.min, otherHi = other.max;
            return lo.x <= otherHi.x && hi.x >= otherLo.x
                && lo.y <= otherHi.y && hi.y >= otherLo.y
                && lo.z <= otherHi.z && hi.z >= otherLo.z;
        }

        public bool Equals(Bounds other)
        {
            return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
        }

        public override bool Equals(object other)
        {
            return other is Bounds && Equals((Bounds)other);
        }

        public override int GetHashCode()
        {
            return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2);
        }

        public static bool operator ==(Bounds a, Bounds b) { return a.Equals(b); }
        public static bool operator !=(Bounds a, Bounds b) { return !a.Equals(b); }

        public override string ToString()
        {
            return "Center: " + m_Center.ToString() + ", Extents: " + m_Extents.ToString();
        }
    }

    /// <summary>Inert mesh: vertices, vertex colours and bounds, nothing else.</summary>
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Color[] m_Colors = new Color[0];
        Bounds m_Bounds;

        // Stand-in: the mesh filter this mesh was instantiated for by MeshFilter.mesh.
        internal object instanceOwner;

        public Mesh() { }

        public int vertexCount { get { return m_Vertices.Length; } }

        /// <summary>A copy of the vertex positions; assign an array to change them.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        /// <summary>A copy of the vertex colours (empty when the mesh has none).</summary>
        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get
            {
                var result = new Color32[m_Colors.Length];
                for (int i = 0; i < m_Colors.Length; i++) result[i] = ToColor32(m_Colors[i]);
                return result;
            }
            set
            {
                if (value == null) { m_Colors = new Color[0]; return; }
                var result = new Color[value.Length];
                for (int i = 0; i < value.Length; i++)
                    result[i] = new Color(value[i].r / 255f, value[i].g / 255f, value[i].b / 255f, value[i].a / 255f);
                m_Colors = result;
            }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        /// <summary>Sets bounds to the box around the vertices.</summary>
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
                return;
            }
            Vector3 first = m_Vertices[0];
            float minX = first.x, minY = first.y, minZ = first.z, maxX = first.x, maxY = first.y, maxZ = first.z;
            foreach (Vector3 v in m_Vertices)
            {
                if (v.x < minX) minX = v.x; if (v.x > maxX) maxX = v.x;
                if (v.y < minY) minY = v.y; if (v.y > maxY) maxY = v.y;
                if (v.z < minZ) minZ = v.z; if (v.z > maxZ) maxZ = v.z;
            }
            var bounds = new Bounds();
            bounds.SetMinMax(new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ));
            m_Bounds = bounds;
        }

        /// <summary>Inert: the stand-in keeps no normals.</summary>
        public void RecalculateNormals()
        {
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Colors = new Color[0];
            m_Bounds = new Bounds();
        }

        /// <summary>
        /// Replaces this mesh's vertices with those of the given meshes, one after another (and
        /// their colours when each has a colour per vertex). Inert as to the matrices: vertices
        /// are not moved by them.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var vertices = new List<Vector3>();
            var colors = new List<Color>();
            bool allColored = true;
            if (combine != null)
            {
                foreach (CombineInstance instance in combine)
                {
                    if (instance.mesh == null) continue;
                    vertices.AddRange(instance.mesh.m_Vertices);
                    if (instance.mesh.m_Colors.Length == instance.mesh.m_Vertices.Length)
                        colors.AddRange(instance.mesh.m_Colors);
                    else
                        allColored = false;
                }
            }
            m_Vertices = vertices.ToArray();
            m_Colors = allColored && colors.Count == m_Vertices.Length ? colors.ToArray() : new Color[0];
            RecalculateBounds();
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine, mergeSubMeshes, true);
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        internal Mesh CopyForInstance()
        {
            var copy = new Mesh();
            copy.name = name + " Instance";
            copy.m_Vertices = m_Vertices;
            copy.m_Colors = m_Colors;
            copy.m_Bounds = m_Bounds;
            return copy;
        }

        static Color32 ToColor32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        static byte ToByte(float f)
        {
            float scaled = f * 255f;
            if (scaled <= 0f) return 0;
            if (scaled >= 255f) return 255;
            return (byte)scaled;
        }
    }

    /// <summary>One mesh of a Mesh.CombineMeshes call.</summary>
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        /// <summary>The mesh as assigned, possibly shared with other filters.</summary>
        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        /// <summary>This filter's own mesh: the first read copies a shared mesh (or makes an empty one).</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Mesh.instanceOwner = this;
                }
                else if (!ReferenceEquals(m_Mesh.instanceOwner, this))
                {
                    Mesh copy = m_Mesh.CopyForInstance();
                    copy.instanceOwner = this;
                    m_Mesh = copy;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null) value.instanceOwner = this;
            }
        }
    }

    /// <summary>Base of the inert renderers: enabled, materials, shadow mode.</summary>
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        bool m_ReceiveShadows = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_ShadowCastingMode; }
            set { m_ShadowCastingMode = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        /// <summary>The first material as assigned (possibly shared with other renderers).</summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); }
        }

        /// <summary>A copy of the assigned materials.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>
        /// This renderer's own first material: the first read copies a shared material (named
        /// "NAME (Instance)"), or makes a blank one when there is none.
        /// </summary>
        public Material material
        {
            get
            {
                Material current = sharedMaterial;
                if (current == null)
                {
                    current = new Material();
                    current.instanceOwner = this;
                    SetFirst(current);
                }
                else if (!ReferenceEquals(current.instanceOwner, this))
                {
                    var instance = new Material(current);
                    instance.name = current.name + " (Instance)";
                    instance.instanceOwner = this;
                    current = instance;
                    SetFirst(current);
                }
                return current;
            }
            set { SetFirst(value); }
        }

        // Arrays are replaced, never changed in place, so a copy made by Instantiate that still
        // shares the array is not affected.
        void SetFirst(Material value)
        {
            Material[] next = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
            next[0] = value;
            m_Materials = next;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Color m_Color = new Color(1f, 1f, 1f, 1f);

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    /// <summary>Inert line renderer: holds its points and widths.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;
        bool m_UseWorldSpace = true;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                int count = value < 0 ? 0 : value;
                var next = new Vector3[count];
                System.Array.Copy(m_Positions, next, System.Math.Min(count, m_Positions.Length));
                m_Positions = next;
            }
        }

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

        /// <summary>Ignored when index is outside 0..positionCount-1 (the engine logs an error).</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) return;
            var next = (Vector3[])m_Positions.Clone();
            next[index] = position;
            m_Positions = next;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) return new Vector3(0f, 0f, 0f);
            return m_Positions[index];
        }

        /// <summary>Sets the first positionCount points from <paramref name="positions"/>.</summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            var next = (Vector3[])m_Positions.Clone();
            System.Array.Copy(positions, next, System.Math.Min(next.Length, positions.Length));
            m_Positions = next;
        }

        public int GetPositions(Vector3[] positions)
        {
            if (positions == null) return 0;
            int count = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(m_Positions, positions, count);
            return count;
        }
    }

    /// <summary>Inert light: holds colour, intensity and range.</summary>
    public class Light : Behaviour
    {
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        float m_Intensity = 1f;
        float m_Range = 10f;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public float range { get { return m_Range; } set { m_Range = value; } }
    }

    /// <summary>Inert 3D text: holds its text and colour.</summary>
    public class TextMesh : Component
    {
        string m_Text = string.Empty;
        Color m_Color = new Color(1f, 1f, 1f, 1f);
        int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    /// <summary>Inert canvas: the root of UI objects; holds its camera and sort order.</summary>
    public class Canvas : Behaviour
    {
        Camera m_WorldCamera;
        int m_SortingOrder;
        float m_ScaleFactor = 1f;

        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }

    /// <summary>Inert full-screen texture overlay: holds its colour (half-grey by default, as in the engine) and screen rectangle.</summary>
    public class GUITexture : Behaviour
    {
        Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Rect m_PixelInset;
        Texture m_Texture;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Rect pixelInset { get { return m_PixelInset; } set { m_PixelInset = value; } }
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    /// <summary>Inert: image effects draw nothing.</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }
}
