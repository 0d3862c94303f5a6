// Stand-in for the runner asset's small helpers (MoreMountains.Tools): MMMaths, MMLists, MMDebug,
// MMAnimator, MMEventManager with MMGameEvent, and the Information inspector attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMMaths
    {
        /// <summary>Moves value toward target by at most delta, landing exactly on it.</summary>
        public static float Approach(float value, float target, float delta)
            => value < target ? Mathf.Min(value + delta, target) : Mathf.Max(value - delta, target);

        public static Vector3 RandomVector3(Vector3 minimum, Vector3 maximum)
            => new Vector3(UnityEngine.Random.Range(minimum.x, maximum.x), UnityEngine.Random.Range(minimum.y, maximum.y), UnityEngine.Random.Range(minimum.z, maximum.z));
    }

    public static class MMLists
    {
        /// <summary>Shuffles the list in place (Fisher-Yates, on UnityEngine.Random).</summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }
    }

    public static class MMDebug
    {
        /// <summary>Physics.Raycast returning the hit; a miss gives a RaycastHit whose normal is zero.</summary>
        public static RaycastHit Raycast3D(Vector3 rayOriginPoint, Vector3 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false)
        {
            if (drawGizmo) Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
            Physics.Raycast(rayOriginPoint, rayDirection, out RaycastHit hit, rayDistance, mask);
            return hit;
        }
    }

    /// <summary>Animator setters that do nothing when there is no animator.</summary>
    public static class MMAnimator
    {
        public static void SetAnimatorTrigger(Animator animator, string parameterName) { if (animator != null) animator.SetTrigger(parameterName); }
        public static void UpdateAnimatorTrigger(Animator animator, string parameterName) => SetAnimatorTrigger(animator, parameterName);
        public static void UpdateAnimatorFloat(Animator animator, string parameterName, float value) { if (animator != null) animator.SetFloat(parameterName, value); }
        public static void UpdateAnimatorBool(Animator animator, string parameterName, bool value) { if (animator != null) animator.SetBool(parameterName, value); }
    }

    public struct MMGameEvent
    {
        public string EventName;
        public MMGameEvent(string newName) { EventName = newName; }
    }

    /// <summary>Nothing in the game listens: triggered events are only recorded, in order, until the
    /// engine resets.</summary>
    public static class MMEventManager
    {
        public static readonly List<object> Triggered = new List<object>();
        static MMEventManager() { Engine.OnReset += Triggered.Clear; }
        public static void TriggerEvent<T>(T newEvent) where T : struct => Triggered.Add(newEvent);
    }

    /// <summary>An inspector note above a field; no effect.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InformationAttribute : PropertyAttribute
    {
        public enum InformationType { Info }
        public InformationAttribute(string message, InformationType type, bool messageAfterProperty) { }
    }
}
