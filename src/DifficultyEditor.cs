/*
 * Component holding a difficulty grade and an ID string for its object.
 */
using UnityEngine;

public class DifficultyEditor : MonoBehaviour {

    public Difficulty difficulty;
    public string _ID="1-1-1";

    public enum Difficulty
    {
        A,B,C,D,E
    }
}
