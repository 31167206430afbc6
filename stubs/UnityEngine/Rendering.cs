// Stand-in for Unity: renderers, materials, meshes, textures, Camera, Light, TextMesh, Gizmos; they keep their values, nothing is drawn. Camera projects for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightShadows { None, Hard, Soft }

    // Colours and texture offsets by property name; `color` is "_Color". Not Unity's: the parameterless constructor
    // (a white "_Color", as the standard shader starts).
    public class Material : Object
    {
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material() { m_Colors["_Color"] = Color.white; }

        public Material(Material source)
        {
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }

        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
    }

    // Setting the vertices recalculates the bounds, as in Unity.
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            Bounds b = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// An empty body: Unity computes the normals from the mesh's triangles, but this stub
        /// changes nothing.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    // Visible while enabled and active with its bounds in the view of a camera that renders its layer. The bounds are
    // its MeshFilter's mesh in the world, or the point at its transform without one. Reading material(s) gives the
    // renderer its own copies, as Unity does.
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] List<Material> m_Own = new List<Material>();

        public bool enabled { get; set; } = true;

        public bool isVisible { get { return enabled && gameObject.activeInHierarchy && Camera.AnySees(bounds, gameObject.layer); } }

        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds, b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m == null || m_Own.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            m_Own.Add(m);
            return m_Materials[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public bool updateWhenOffscreen { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

        public void SetPositions(Vector3[] positions) { Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length)); }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    // A pinhole camera looking along its transform's forward; the screen is Screen.width x Screen.height.
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_All)
                    if (!c.m_Destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        float halfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Whether a camera that renders the layer has the world bounds in its view: past its near clip plane, within its
        // far clip plane and its field of view.
        internal static bool AnySees(Bounds b, int layer)
        {
            foreach (Camera c in s_All)
                if (!c.m_Destroyed && c.isActiveAndEnabled && (c.cullingMask & (1 << layer)) != 0 && c.Sees(b)) return true;
            return false;
        }

        bool Sees(Bounds b)
        {
            float h = halfHeight, w = halfHeight * aspect;
            Vector3[] normals = { Vector3.forward, Vector3.back, new Vector3(1f, 0f, w), new Vector3(-1f, 0f, w), new Vector3(0f, 1f, h), new Vector3(0f, -1f, h) };
            for (int i = 0; i < normals.Length; i++)
            {
                Vector3 n = transform.rotation * normals[i];
                Vector3 on = transform.position + transform.forward * (i == 0 ? nearClipPlane : i == 1 ? farClipPlane : 0f);
                Vector3 e = b.extents;
                if (Vector3.Dot(n, b.center - on) + Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z < 0f) return false;
            }
            return true;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(0.5f + 0.5f * v.x / (v.z * halfHeight * aspect), 0.5f + 0.5f * v.y / (v.z * halfHeight), v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 local = new Vector3((pos.x / Screen.width * 2f - 1f) * halfHeight * aspect, (pos.y / Screen.height * 2f - 1f) * halfHeight, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        protected internal override void OnEngineAttached() { s_All.Add(this); }
        protected internal override void OnEngineDestroy() { s_All.Remove(this); }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Reading always gives white and setting is ignored, unlike Unity, where Gizmos.color
        /// keeps the colour last set.
        /// </summary>
        public static Color color { get { return Color.white; } set { } }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
