/*
 * Component holding one integer, amount, set per object in the inspector.
 */
using UnityEngine;

public class Obstacles : MonoBehaviour
{
    public int amount;
}
