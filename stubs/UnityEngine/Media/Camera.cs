// Stand-in for UnityEngine.Camera, Skybox, RenderSettings and Display (Unity engine core): nothing is
// rendered. Camera.main is the enabled camera on an active object tagged "MainCamera"; points map to
// the Screen.width x Screen.height screen by a plain perspective (or orthographic) projection.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_NearClipPlane = 0.3f;

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Half the screen height over the view's half height at the given depth.</summary>
        private float PixelsPerUnit(float depth) => Screen.height / 2f /
            (m_Orthographic ? m_OrthographicSize : Mathf.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f) * depth);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = PixelsPerUnit(local.z);
            return new Vector3(Screen.width / 2f + local.x * k, Screen.height / 2f + local.y * k, local.z);
        }

        /// <summary>The ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float k = PixelsPerUnit(1f);
            var offset = new Vector3((position.x - Screen.width / 2f) / k, (position.y - Screen.height / 2f) / k, 0f);
            Vector3 origin = m_Orthographic ? offset + Vector3.forward * m_NearClipPlane : (offset + Vector3.forward) * m_NearClipPlane;
            Vector3 direction = m_Orthographic ? Vector3.forward : offset + Vector3.forward;
            return new Ray(transform.position + transform.rotation * origin, transform.rotation * direction);
        }
    }

    public sealed class Skybox : Behaviour
    {
        [SerializeField] private Material m_CustomSkybox;
        public Material material { get => m_CustomSkybox; set => m_CustomSkybox = value; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }

    /// <summary>The machine has one display, the main one, which is always active.</summary>
    public sealed class Display
    {
        public static Display[] displays = { new Display() };
        public bool active => true;
    }
}
