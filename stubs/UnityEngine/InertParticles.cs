// Stand-in written for this project: the engine's particle system, inert. No particles are
// simulated or drawn; the system holds the start values set through its modules (which are
// structs writing through to the system, as in the engine) and whether it is playing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>A value that is a constant or a random value between two constants.</summary>
        public struct MinMaxCurve
        {
            float m_ConstantMin;
            float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMin = value; m_ConstantMax = value; }
            }

            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>A colour that is a constant or a random colour between two constants.</summary>
        public struct MinMaxGradient
        {
            Color m_ColorMin;
            Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_ColorMin = color;
                m_ColorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public Color color
            {
                get { return m_ColorMax; }
                set { m_ColorMin = value; m_ColorMax = value; }
            }

            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        /// <summary>The start values; setting one on a copy of the module sets it on the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public MinMaxCurve startRotationX { get { return m_System.m_StartRotationX; } set { m_System.m_StartRotationX = value; } }
            public MinMaxCurve startRotationY { get { return m_System.m_StartRotationY; } set { m_System.m_StartRotationY = value; } }
            public MinMaxCurve startRotationZ { get { return m_System.m_StartRotationZ; } set { m_System.m_StartRotationZ = value; } }
        }

        /// <summary>Whether the system emits over time; setting it on a copy of the module sets it on the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }

        MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
        MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        MinMaxGradient m_StartColor = new MinMaxGradient(new Color(1f, 1f, 1f, 1f));
        MinMaxCurve m_StartRotationX = new MinMaxCurve(0f);
        MinMaxCurve m_StartRotationY = new MinMaxCurve(0f);
        MinMaxCurve m_StartRotationZ = new MinMaxCurve(0f);
        bool m_EmissionEnabled = true;
        bool m_IsPlaying;

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool isPlaying { get { return m_IsPlaying; } }

        public bool isStopped { get { return !m_IsPlaying; } }

        public void Play() { m_IsPlaying = true; }

        public void Play(bool withChildren) { m_IsPlaying = true; }

        public void Stop() { m_IsPlaying = false; }

        public void Stop(bool withChildren) { m_IsPlaying = false; }

        /// <summary>Inert: no particles exist to clear.</summary>
        public void Clear() { }

        /// <summary>Inert: no particles are made.</summary>
        public void Emit(int count) { }
    }
}
