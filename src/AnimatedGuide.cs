/*
 * Activates one guide object, chosen by its position in the Guides array.
 */
using UnityEngine;

public class AnimatedGuide : MonoBehaviour
{
    public GameObject[] Guides;


    public void ShowGuide(int index)
    {
        Guides[index].SetActive(true);
    }
}
