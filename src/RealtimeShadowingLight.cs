/*
 * On Awake, a shadow-casting Light on this object gets the configured shadow strength and is
 * limited to the real-time shadowed layers.
 */
using UnityEngine;

public class RealtimeShadowingLight : MonoBehaviour 
{
    public float ShadowStrength = -1f;
	
	private void Awake() 
    {
        Light light = gameObject.GetComponent<Light>();
        if (light != null && light.shadows != LightShadows.None)
        {
            // A negative value, the default, keeps the light's own strength.
            if (ShadowStrength >= 0)
            {
                light.shadowStrength = ShadowStrength;
            }
            // Limits the shadowing light to the two real-time shadowed layers.
            light.cullingMask = (1 << (int)Layers.RealTimeShadowed) | (1 << (int)Layers.RealTimeShadowedStatic);
        }
    }
}
