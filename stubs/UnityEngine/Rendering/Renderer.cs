// Stand-in for UnityEngine.Renderer (Unity engine core): holds its materials (the `material` getter
// gives this renderer its own copy, as Unity does), visibility and sorting; nothing is drawn. Its
// bounds are a unit box at the object's position scaled by the object's scale.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        private bool instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// This stub returns true whenever the renderer is enabled and its object active, while
        /// Unity's isVisible is true only while some camera sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>
        /// This stub keeps the ID apart from sortingLayerName, whereas in Unity setting either one
        /// changes the other.
        /// </summary>
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; instanced = false; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])value.Clone(); instanced = false; } }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
        private void Instance()
        {
            if (instanced) return;
            instanced = true;
            if (m_Materials.Length == 0) m_Materials = new[] { new Material { name = "Default-Material" } };
            m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
        }

        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class Mesh : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }
}
