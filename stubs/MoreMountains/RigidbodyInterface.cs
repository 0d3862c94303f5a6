// Stand-in for the runner asset's RigidbodyInterface (MoreMountains.Tools): one face over the
// object's Rigidbody (3-D only here), with the project's ResetRotation/ResetAngularVelocity.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class RigidbodyInterface : MonoBehaviour
    {
        private Rigidbody _rigidbody;

        /// <summary>The Rigidbody on this object (looked up when first needed).</summary>
        public Rigidbody InternalRigidBody => _rigidbody != null ? _rigidbody : (_rigidbody = GetComponent<Rigidbody>());

        public Vector3 Velocity { get => InternalRigidBody.velocity; set => InternalRigidBody.velocity = value; }
        public Vector3 position { get => InternalRigidBody.position; set => InternalRigidBody.position = value; }
        public bool useGravity { get => InternalRigidBody.useGravity; set => InternalRigidBody.useGravity = value; }

        public void IsKinematic(bool status) => InternalRigidBody.isKinematic = status;
        public void MovePosition(Vector3 newPosition) => InternalRigidBody.MovePosition(newPosition);
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => InternalRigidBody.AddForce(force, mode);
        public void ResetRotation() => InternalRigidBody.MoveRotation(Quaternion.identity);
        public void ResetAngularVelocity() => InternalRigidBody.angularVelocity = Vector3.zero;
    }
}
