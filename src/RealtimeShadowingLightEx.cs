/*
 * On Awake, copies color, intensity and shadow settings from a referenced light, limits this light
 * to the real-time shadowed layers and hides the source. Whenever the quality level changes, a
 * shadowing light is switched off at Low and on otherwise.
 */
using UnityEngine;

public class RealtimeShadowingLightEx : MonoBehaviour
{
    public Light RealtimeLight;

    private Light _light;
    /// <summary>
    /// Starts as an invalid level so the first Update always applies the current quality.
    /// </summary>
    private QualityLevel _lastQualityLevel = (QualityLevel)(-1);

    private void Awake()
    {
        _light = gameObject.GetComponent<Light>();

        if (RealtimeLight != null && _light != null)
        {
            _light.color = RealtimeLight.color;
            _light.intensity = RealtimeLight.intensity;
            _light.shadows = RealtimeLight.shadows;
            _light.shadowStrength = RealtimeLight.shadowStrength;
            _light.cullingMask = (1 << (int)Layers.RealTimeShadowed) | (1 << (int)Layers.RealTimeShadowedStatic);
            RealtimeLight.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // 低模式不使用实时光源
        if (_light.shadows != LightShadows.None && _lastQualityLevel != QualitySystem.Instance().CurrentQualityLevel)
        {
            _lastQualityLevel = QualitySystem.Instance().CurrentQualityLevel;
            _light.enabled = (_lastQualityLevel != QualityLevel.Low);
        }
    }
}
