// Stand-in for the Unity engine's ParticleSystem: the system and its modules keep their settings; no
// particles. The modules, as in Unity, are handles whose settings write through to the system.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_emissionEnabled = true;
        float m_startFrame;

        public bool enableEmission { get { return m_emissionEnabled; } set { m_emissionEnabled = value; } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem m_system;
            internal TextureSheetAnimationModule(ParticleSystem system) { m_system = system; }
            public float startFrame { get { return m_system.m_startFrame; } set { m_system.m_startFrame = value; } }
        }
    }
}
