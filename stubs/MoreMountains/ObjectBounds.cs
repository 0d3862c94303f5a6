// Stand-in for the runner asset's ObjectBounds and PoolableObject (MoreMountains.Tools): the world
// bounds of a pooled piece and its spawn-complete notice.
using System;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class ObjectBounds : MonoBehaviour
    {
        /// <summary>World bounds: the union of the renderers on this object; without one, its
        /// collider's bounds; without that, the union of its children's renderers; else an empty box
        /// at its position.</summary>
        public virtual Bounds GetBounds()
        {
            var own = GetComponents<Renderer>();
            if (own.Length > 0) return Union(own);
            var box = GetComponent<Collider>();
            if (box != null) return box.bounds;
            var inChildren = GetComponentsInChildren<Renderer>();
            return inChildren.Length > 0 ? Union(inChildren) : new Bounds(transform.position, Vector3.zero);
        }

        private static Bounds Union(Renderer[] renderers)
        {
            Bounds b = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++) b.Encapsulate(renderers[i].bounds);
            return b;
        }
    }

    public class PoolableObject : ObjectBounds
    {
        /// <summary>Raised by TriggerOnSpawnComplete once a spawner has placed this object.</summary>
        public event Action<PoolableObject> OnSpawnComplete;

        /// <summary>The size of the object's world bounds.</summary>
        public Vector3 Size => GetBounds().size;

        public virtual void TriggerOnSpawnComplete() => OnSpawnComplete?.Invoke(this);
    }
}
