// Stand-in for UnityEngine.AudioSource (Unity engine core): no sound is made, but it records what it
// plays (Played, LastPlayed) and keeps whether it plays: from Play until Stop, or until the clip's
// length has passed (real time, as audio ignores timeScale) for a clip that does not loop. Disabling it
// stops it; "playOnAwake" set by a scene plays the clip whenever it is enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        /// <summary>The names of the clips played by any source since the engine was reset, in order.</summary>
        public static readonly List<string> Played = new List<string>();
        static AudioSource() { Engine.OnReset += Played.Clear; }

        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake;
        [NonSerialized] private int state;          // 0 stopped, 1 playing, 2 paused
        [NonSerialized] private float startedAt, pausedAt;

        public AudioClip clip { get => m_audioClip; set => m_audioClip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        /// <summary>The name of the clip this source last played, or null.</summary>
        public string LastPlayed { get; private set; }

        public bool isPlaying => state == 1 && (m_Loop || Time.realtimeSinceStartup - startedAt < m_audioClip.length);

        public void Play()
        {
            if (m_audioClip == null || !isActiveAndEnabled) return;
            state = 1;
            startedAt = Time.realtimeSinceStartup;
            LastPlayed = m_audioClip.name;
            Played.Add(LastPlayed);
        }
        public void Stop() => state = 0;
        public void Pause()
        {
            if (!isPlaying) return;
            state = 2;
            pausedAt = Time.realtimeSinceStartup;
        }
        public void UnPause()
        {
            if (state != 2) return;
            state = 1;
            startedAt += Time.realtimeSinceStartup - pausedAt;
        }

        private void OnEnable() { if (m_PlayOnAwake) Play(); }
        private void OnDisable() => Stop();
    }
}
