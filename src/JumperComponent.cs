using UnityEngine;
using MoreMountains.Tools;

/// <summary>
/// Forces go through RigidbodyInterface, which must sit on the same object.
/// </summary>
[RequireComponent(typeof(RigidbodyInterface))]
public class JumperComponent : MonoBehaviour
{
    private RigidbodyInterface _rigidbodyInterface;
    private void Awake()
    {
        _rigidbodyInterface = GetComponent<RigidbodyInterface>();
    }

    /// <summary>
    /// Jumps in the specified direction and force
    /// </summary>
    /// <param name="jumpForce">Jump force.</param>
    /// <param name="mode">Mode.</param>
    public void GiveJumpForce(Vector3 jumpForce, ForceMode mode)
    {
        _rigidbodyInterface.AddForce(jumpForce, mode);
    }
}
