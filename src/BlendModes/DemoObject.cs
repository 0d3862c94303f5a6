/*
 * Each frame, copies the blend mode chosen in DemoBlendModePicker onto this object's
 * BlendModeEffect. It writes only when the two differ, so unchanged frames leave the effect alone.
 */
using BlendModes;
using UnityEngine;

namespace BlendModes
{
    public class DemoObject : MonoBehaviour
    {
        BlendModeEffect blendModeEffect;

        void Awake()
        {
            this.blendModeEffect = base.GetComponent<BlendModeEffect>();
        }

        void Update()
        {
            if (DemoBlendModePicker.SelectedBlendMode != this.blendModeEffect.BlendMode)
            {
                this.blendModeEffect.BlendMode = DemoBlendModePicker.SelectedBlendMode;
            }
        }
    }
}
