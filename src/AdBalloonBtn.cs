/*
 * Empty component that forces a Collider onto its GameObject; AdBalloonManager switches its
 * GameObject on and off.
 */
using MoreMountains.Tools;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AdBalloonBtn : MonoBehaviour
{
}
