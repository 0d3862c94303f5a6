/*
 * Fills the power slider at start and counts a timer in Update that resets to zero each time it
 * passes one second.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public class PowerBarUI : MonoBehaviour
{
    public Slider powerSlider;

    //用于调试
    float timer = 0;
    void Start()
    {
        powerSlider.value = 1;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1)
        {
            timer = 0;
        }
    }
}
