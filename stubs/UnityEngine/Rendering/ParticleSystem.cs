// Stand-in for the Unity engine: ParticleSystem and the modules the game uses. Keeps play state and settings; no particles. Not Unity's code.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        // Modules are handles: writing through a copy changes the system, as in Unity.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool loop { get => ps.m_Loop; set => ps.m_Loop = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rate { get => ps.m_Rate; set => ps.m_Rate = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get => ps.m_Radius; set => ps.m_Radius = value; }
        }

        float m_Duration = 1f; // stand-in default: a system without settings runs 1 s
        bool m_Loop, playing, armed = true;
        float m_Radius = 1f, startTime;
        MinMaxCurve m_Rate = 10f;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        float Elapsed => Time.time - startTime;

        // A component gets no activation message here, so playOnAwake is honoured when the system
        // is first looked at while its object is active; an inactive object has a stopped system.
        bool Alive
        {
            get
            {
                if (IsAsset || !gameObject.activeInHierarchy) { playing = false; armed = true; return false; }
                if (armed) { armed = false; if (playOnAwake && !playing) { playing = true; startTime = Time.time; } }
                return playing && (m_Loop || Elapsed < m_Duration);
            }
        }

        public bool isPlaying => Alive;

        // Seconds into the current cycle.
        public float time => !Alive ? 0f : m_Loop && m_Duration > 0f ? Elapsed % m_Duration : Elapsed;

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
                if (!ps.Alive) { ps.playing = true; ps.startTime = Time.time; ps.armed = false; }
        }

        // Stand-in: no particles linger, so a stopped system is dead at once.
        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) ps.playing = false;
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) if (ps.Alive) return true;
            return false;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
