// Stand-in for the Unity engine's renderers, meshes, render settings, gizmos and culling groups:
// renderers keep their state and nothing is drawn or built; a CullingGroup works out for real which
// of its spheres the target camera sees and in which distance band each lies, and reports the changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps renderer, mesh and gizmo settings without drawing anything, while each CullingGroup
    /// sorts its spheres by camera visibility and distance band and calls onStateChanged only for
    /// spheres whose state has changed.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Returns the shared material itself, unlike Unity, which gives this renderer its own copy
        /// of the material on the first get.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Does nothing in this stub, whereas Unity fills this mesh with the combined instances.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine) { }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Hands back the shared mesh itself, unlike Unity, which copies it for this filter on the
        /// first get.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        public int index;
        internal bool isVisible;
        internal bool wasVisible;
        public bool hasBecomeVisible { get { return isVisible && !wasVisible; } }
        public bool hasBecomeInvisible { get { return !isVisible && wasVisible; } }
    }

    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        static readonly List<CullingGroup> s_groups = new List<CullingGroup>();

        BoundingSphere[] m_spheres = new BoundingSphere[0];
        int m_count;
        float[] m_distances = new float[0];
        Vector3 m_reference;
        bool[] m_visible = new bool[0];
        int[] m_band = new int[0];

        public Camera targetCamera;
        public StateChanged onStateChanged;

        public CullingGroup() { s_groups.Add(this); }

        public void Dispose() { s_groups.Remove(this); onStateChanged = null; }

        /// <summary>The array is kept, not copied: writes to its elements are seen, as in Unity.</summary>
        public void SetBoundingSpheres(BoundingSphere[] array) { m_spheres = array; }
        public void SetBoundingSphereCount(int count)
        {
            m_count = count;
            Array.Resize(ref m_visible, count);
            Array.Resize(ref m_band, count);
        }
        public void SetBoundingDistances(float[] distances) { m_distances = distances; }
        public void SetDistanceReferencePoint(Vector3 point) { m_reference = point; }

        public bool IsVisible(int index) { return m_visible[index]; }

        /// <summary>Writes the indices of the spheres in the given distance band from firstIndex on; returns how many.</summary>
        public int QueryIndices(int distanceIndex, int[] result, int firstIndex)
        {
            int n = 0;
            for (int i = firstIndex; i < m_count && n < result.Length; i++) if (m_band[i] == distanceIndex) result[n++] = i;
            return n;
        }

        /// <summary>Works out every group's spheres for this frame. Not a Unity member: Engine.Step calls it.</summary>
        internal static void StepAll()
        {
            foreach (CullingGroup g in s_groups.ToArray()) g.Update();
        }

        void Update()
        {
            if (!ReferenceEquals(targetCamera, null) && targetCamera == null) return;
            for (int i = 0; i < m_count && i < m_spheres.Length; i++)
            {
                BoundingSphere s = m_spheres[i];
                bool visible = Sees(targetCamera, s);
                float distance = Mathf.Max(0f, Vector3.Distance(m_reference, s.position) - s.radius);
                int band = 0;
                while (band < m_distances.Length && distance >= m_distances[band]) band++;
                if (visible == m_visible[i] && band == m_band[i]) continue;
                var e = new CullingGroupEvent { index = i, isVisible = visible, wasVisible = m_visible[i] };
                m_visible[i] = visible;
                m_band[i] = band;
                if (onStateChanged != null) onStateChanged(e);
            }
        }

        /// <summary>Whether the sphere touches the camera's view frustum.</summary>
        static bool Sees(Camera camera, BoundingSphere s)
        {
            if (camera == null || !camera.isActiveAndEnabled) return false;
            Vector3 p = Quaternion.Inverse(camera.transform.rotation) * (s.position - camera.transform.position);
            float r = s.radius;
            if (p.z + r < camera.nearClipPlane || p.z - r > camera.farClipPlane) return false;
            if (camera.orthographic)
                return Mathf.Abs(p.x) <= camera.orthographicSize * camera.aspect + r && Mathf.Abs(p.y) <= camera.orthographicSize + r;
            float tanY = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tanX = tanY * camera.aspect;
            return (Mathf.Abs(p.x) - tanX * p.z) / Mathf.Sqrt(1f + tanX * tanX) <= r
                && (Mathf.Abs(p.y) - tanY * p.z) / Mathf.Sqrt(1f + tanY * tanY) <= r;
        }
    }
}
