// Stand-in for UnityEngine.ParticleSystem (Unity engine core): keeps whether it plays; nothing is drawn.
// A looping system plays until Stop; a one-shot one (the default here, so a blank placeholder ends by
// itself) stops when its duration and start lifetime have passed in game time. A scene sets "loop",
// "duration", "startLifetime" and "playOnAwake" (plays whenever its object becomes active).
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool m_PlayOnAwake;
        [SerializeField] private bool m_Looping;
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private Color m_StartColor = Color.white;
        [NonSerialized] private bool playing;
        [NonSerialized] private float startedAt;

        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool loop { get => m_Looping; set => m_Looping = value; }
        public float duration { get => m_Duration; set => m_Duration = value; }
        public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
        public MainModule main => new MainModule(this);

        public bool isPlaying => playing && (m_Looping || Time.time - startedAt < m_Duration + m_StartLifetime);
        public bool isStopped => !isPlaying;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (!ps.gameObject.activeInHierarchy || ps.isPlaying) continue;
                ps.playing = true;
                ps.startedAt = Time.time;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var ps in Family(withChildren)) ps.playing = false; }
        private ParticleSystem[] Family(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        internal override void OnActivated() { if (m_PlayOnAwake) Play(false); }
        internal override void OnDeactivated() => playing = false;

        /// <summary>A handle on the system's main settings: setting through a copy changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.m_StartColor; set => system.m_StartColor = value.color; }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
