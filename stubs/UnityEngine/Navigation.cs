// Stand-in for the Unity engine's navigation (Unity 5's UnityEngine.NavMeshAgent and NavMesh): the
// navmesh is everywhere, so a path is the straight line to its end; an agent keeps its settings and
// walks straight toward its destination at its speed as frames pass. No off-mesh link is ever reached.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_corners = new Vector3[0];
        internal NavMeshPathStatus m_status = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
        public NavMeshPathStatus status { get { return m_status; } }
    }

    public static class NavMesh
    {
        /// <summary>Area numbers by name. Not a Unity member: the host may add the project's areas.</summary>
        public static readonly Dictionary<string, int> areas = new Dictionary<string, int> { { "Walkable", 0 }, { "Not Walkable", 1 }, { "Jump", 2 } };

        /// <summary>The area's number, or -1 for a name with no area.</summary>
        public static int GetNavMeshLayerFromName(string layerName)
        {
            int area;
            return layerName != null && areas.TryGetValue(layerName, out area) ? area : -1;
        }

        /// <summary>Every point is on the navmesh: the point itself is found.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        /// <summary>The navmesh has no edge, so none is found.</summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = default(NavMeshHit);
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_corners = new[] { sourcePosition, targetPosition };
            path.m_status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public sealed class OffMeshLink : Behaviour { }

    public struct OffMeshLinkData
    {
        public bool valid;
        public Vector3 startPos;
        public Vector3 endPos;
        public OffMeshLink offMeshLink;
    }

    public sealed class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> s_agents = new List<NavMeshAgent>();

        Vector3 m_destination;
        bool m_hasPath;

        public float speed = 3.5f;
        public float acceleration = 8f;
        public float baseOffset;
        public bool updateRotation = true;
        public bool autoTraverseOffMeshLink = true;
        public int areaMask = -1;
        public int avoidancePriority = 50;
        public Vector3 velocity;

        public NavMeshAgent() { s_agents.Add(this); }

        public bool hasPath { get { return m_hasPath; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isOnOffMeshLink { get { return false; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return default(OffMeshLinkData); } }
        public Vector3 steeringTarget { get { return m_hasPath ? m_destination : transform.position; } }
        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_hasPath) NavMesh.CalculatePath(transform.position, m_destination, areaMask, p);
                return p;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path); }
        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_corners.Length == 0 || path.m_status == NavMeshPathStatus.PathInvalid) return false;
            return SetDestination(path.m_corners[path.m_corners.Length - 1]);
        }

        public void CompleteOffMeshLink() { }

        /// <summary>Moves every walking agent one frame toward its destination. Not a Unity member.</summary>
        internal static void StepAll(float deltaTime)
        {
            s_agents.RemoveAll(a => a.m_destroyed);
            foreach (NavMeshAgent agent in s_agents.ToArray()) agent.Walk(deltaTime);
        }

        void Walk(float deltaTime)
        {
            if (!m_hasPath || !isActiveAndEnabled) return;
            Vector3 to = m_destination - transform.position;
            float distance = to.magnitude;
            float step = Mathf.Min(speed * deltaTime, distance);
            if (distance > 0f) transform.position += to / distance * step;
            if (updateRotation && (to.x != 0f || to.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
            velocity = step < distance ? to / distance * speed : Vector3.zero;
            if (step >= distance) m_hasPath = false;
        }
    }

    /// <summary>Not a Unity type: Engine.Step calls it once a frame, after Update. Agents walk, culling groups report.</summary>
    internal static class WorldStep
    {
        internal static void Frame()
        {
            NavMeshAgent.StepAll(Time.deltaTime);
            CullingGroup.StepAll();
        }
    }
}
