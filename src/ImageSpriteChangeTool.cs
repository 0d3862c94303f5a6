using UnityEngine;

/// <summary>
/// Adds no behaviour; both Unity callbacks here have empty bodies.
/// </summary>
public class ImageSpriteChangeTool : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
