/*
 * Holds the damage value an obstacle carries for collisions.
 */
using UnityEngine;

public class ObstacleComponent : MonoBehaviour
{
    public float collisionDamage = 10f;
}
