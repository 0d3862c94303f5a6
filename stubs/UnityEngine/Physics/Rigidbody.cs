// Stand-in for UnityEngine.Rigidbody (Unity engine core): velocity, forces and gravity applied by the
// physics step of Physics.cs each fixed step. A kinematic or sleeping body does not move by itself;
// MovePosition/MoveRotation place it at once. Physics.cs pushes a moving solid back out of solids.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [NonSerialized] private Vector3 m_Velocity, m_AngularVelocity, pendingVelocity;
        [NonSerialized] private bool sleeping;

        public Rigidbody() { Physics.Register(this); }

        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-7f); }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        /// <summary>Setting a non-zero velocity wakes the body.</summary>
        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; if (value != Vector3.zero) sleeping = false; } }
        /// <summary>Radians per second about a world axis.</summary>
        public Vector3 angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; if (value != Vector3.zero) sleeping = false; } }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        /// <summary>Collected now, applied to the velocity at the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (force == Vector3.zero) return;
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: pendingVelocity += force * (dt / m_Mass); break;
                case ForceMode.Acceleration: pendingVelocity += force * dt; break;
                case ForceMode.Impulse: pendingVelocity += force / m_Mass; break;
                default: pendingVelocity += force; break;
            }
            sleeping = false;
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        /// <summary>A push away from the explosion, falling linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            // This stub measures distance to the body's position. Unity measures it to the nearest
            // point of the body's colliders, so a body whose position is outside the radius but
            // whose collider reaches inside gets no push here.
            Vector3 offset = position - explosionPosition;
            float dist = offset.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            Vector3 dir = position - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * (explosionRadius > 0f ? 1f - dist / explosionRadius : 1f)), mode);
        }

        public void Sleep() { sleeping = true; m_Velocity = m_AngularVelocity = pendingVelocity = Vector3.zero; }
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;

        internal void Step(float dt)
        {
            // Here a body sleeps only after Sleep() is called. Unity also puts a body to sleep by
            // itself once its energy stays below sleepThreshold.
            if (m_IsKinematic || sleeping) { pendingVelocity = Vector3.zero; return; }
            m_Velocity += pendingVelocity;
            pendingVelocity = Vector3.zero;
            if (m_UseGravity) m_Velocity += Physics.gravity * dt;
            if (m_Drag > 0f) m_Velocity *= Mathf.Clamp01(1f - m_Drag * dt);
            transform.position += m_Velocity * dt;
            if (m_AngularVelocity == Vector3.zero) return;
            if (m_AngularDrag > 0f) m_AngularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
            float rad = m_AngularVelocity.magnitude;
            transform.rotation = Quaternion.AngleAxis(rad * dt * Mathf.Rad2Deg, m_AngularVelocity / rad) * transform.rotation;
        }
    }
}
