using UnityEngine;

namespace MoreMountains.Tools
{	
	/// <summary>
	/// Add this class to a particle system to make it appear on top of everything else
	/// </summary>
	public class VisibleParticle : MonoBehaviour
	{
        protected virtual void Start()
        {
            // The sorting layer must exist in the project and sit above the others.
            GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "VisibleParticles";
        }
    }
}
