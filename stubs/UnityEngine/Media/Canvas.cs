// Stand-in for UnityEngine.Canvas and CanvasGroup (Unity engine core): a canvas holds its sorting order;
// a canvas group holds alpha, and its blocksRaycasts/interactable flags apply to the objects below it
// (EventSystem.Click and Selectable.IsInteractable ask IsRaycastBlocked/AllowsInteraction).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingOrder;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }

        /// <summary>True when an enabled group on the object or above it lets clicks through (blocksRaycasts off).</summary>
        internal static bool IsRaycastBlocked(GameObject go) => !All(go, g => g.m_BlocksRaycasts);
        /// <summary>False when an enabled group on the object or above it is not interactable.</summary>
        internal static bool AllowsInteraction(GameObject go) => All(go, g => g.m_Interactable);
        private static bool All(GameObject go, System.Func<CanvasGroup, bool> test)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !test(g)) return false;
            return true;
        }
    }
}
