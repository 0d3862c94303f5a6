/*
 * Holds an integer index set per instance and has no behaviour of its own.
 */
using UnityEngine;

public class TutorialLevel : MonoBehaviour
{
    public int index;


}
