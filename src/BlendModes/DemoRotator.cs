/*
 * Spins the object about Axis by Speed degrees per second, scaled by frame time.
 */
using BlendModes;
using UnityEngine;

namespace BlendModes
{
    public class DemoRotator : MonoBehaviour
    {
        public Vector3 Axis = new Vector3(1f, 1f, 1f);
        public float Speed;

        void Update()
        {
            base.transform.Rotate(this.Axis, this.Speed * Time.deltaTime);
        }
    }
}
