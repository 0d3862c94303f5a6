// Stand-in for UnityEngine.SpriteRenderer, LineRenderer, TrailRenderer and ParticleSystemRenderer
// (Unity engine core): they hold the values set on them (sprite, colour, line points and widths, trail
// time); nothing is drawn. Materials, enabled and sorting come from Renderer.
using System;

namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Mathf.Max(0, value));
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index) => m_Positions[index];
        /// <summary>Sets the first positionCount points (positionCount itself is not changed).</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Mathf.Min(positions.Length, m_Positions.Length));
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class ParticleSystemRenderer : Renderer { }
}
