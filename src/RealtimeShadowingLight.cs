using UnityEngine;

public class RealtimeShadowingLight : MonoBehaviour 
{
    /// <summary>
    /// A negative value keeps the light's own shadow strength.
    /// </summary>
    public float ShadowStrength = -1f;
	
	private void Awake() 
    {
        Light light = gameObject.GetComponent<Light>();
        if (light != null && light.shadows != LightShadows.None)
        {
            if (ShadowStrength >= 0)
            {
                light.shadowStrength = ShadowStrength;
            }
            // Limits the shadowing light to layers 10 and 11.
            light.cullingMask = (1 << 10) | (1 << 11);
        }
    }
}
