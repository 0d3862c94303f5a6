using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// This class forces both Render Settings and Camera Effects to reflect the same fog settings.
	/// Just add this to the same gameobject as your UnityStandardAssets.ImageEffects.GlobalFog
	/// </summary>
	[ExecuteInEditMode]
	public class ChangeFogColor : MonoBehaviour {

		/// the color to apply
		[Information("Adds this class to a UnityStandardAssets.ImageEffects.GlobalFog to change its color", InformationAttribute.InformationType.Info,false)]
		public Color FogColor;

		/// <summary>
        /// Setups the fog color
        /// </summary>
		protected virtual void SetupFogColor()
		{
			RenderSettings.fogColor = FogColor;
			// Also enables fog, so a scene with fog turned off gets it turned on.
			RenderSettings.fog = true;	            
		}

        protected virtual void Start()
        {
            SetupFogColor();
        }
        /// <summary>
        /// With ExecuteInEditMode, inspector edits apply the colour without entering play mode.
        /// </summary>
        protected virtual void OnValidate()
        {
            SetupFogColor();
        }
    }
}
