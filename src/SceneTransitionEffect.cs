/*
 * Fades a full-screen background texture between clear and opaque, driven from Update once FadeIn
 * or FadeOut arms it. FadeOut raises alpha to 1 and then shows the logo, the tips and, unless
 * suppressed, the loading label. FadeIn lowers alpha to 0 and then deactivates the object. Both
 * start from the texture's current alpha, so a fade reversed midway carries on from where it was.
 */
using UnityEngine;

public class SceneTransitionEffect : MonoBehaviour
{
    public UITexture TextureBg;
    public GameObject TextureLogo;
    public GameObject LableLoading;
    public GameObject LabelTips;

    private bool _fadeOut = true;
    private float _fadeTime = 0.5f;
    private bool _updatable;
    private float _lastTime;
    private bool _enableAudio;
    private bool _disableLableLoading;
    /// <summary>
    /// Only alpha changes; the texture is always tinted white.
    /// </summary>
    private Color _color = new Color(1, 1, 1, 0);

    // Use this for initialization
    void Start()
    {
        TextureLogo.SetActive(false);
        LableLoading.SetActive(false);
        LabelTips.SetActive(false);
    }

    public void FadeIn(float fadeTime)
    {
        FadeIn(fadeTime, false);
    }


    public void FadeIn(float fadeTime, bool enableAudio)
    {
        _fadeOut = false;
        _fadeTime = fadeTime;
        _updatable = true;
        _lastTime = Time.time;
        _color.a = TextureBg.color.a;
        TextureLogo.SetActive(false);
        LableLoading.SetActive(false);
        LabelTips.SetActive(false);
        _enableAudio = enableAudio;
        
    }

    public void FadeOut(float fadeTime)
    {
        FadeOut(fadeTime, false, false);
    }

    public void FadeOut(float fadeTime, bool enableAudio, bool disableLableLoading)
    {
        _fadeOut = true;
        _fadeTime = fadeTime;
        _updatable = true;
        _lastTime = Time.time;
        _color.a = TextureBg.color.a;
        TextureLogo.SetActive(false);
        LableLoading.SetActive(false);
        LabelTips.SetActive(false);
        _enableAudio = enableAudio;
        _disableLableLoading = disableLableLoading;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_updatable)
            return;
        // Negating the step for fade-in lets one formula move alpha both ways. With fadeTime 0.5,
        // a 0.1-second frame adds 0.2 when fading out and takes 0.2 away when fading in, clamped
        // to 0..1.
        float deltaTime = Time.time - _lastTime;
        if (!_fadeOut)
            deltaTime = -deltaTime;
        _lastTime = Time.time;
        _color.a = Mathf.Clamp01(_color.a + deltaTime / _fadeTime);
        TextureBg.color = _color;
        if (!_enableAudio)
        {
            // Unless audio is enabled, global listener volume is 1 minus alpha, so alpha 0.25
            // gives 0.75 and a fully covered screen is silent.
            AudioListener.volume = 1.0f - _color.a;
        }
        if (_fadeOut)
        {
            if (_color.a >= 1.0f)
            {
                _updatable = false;
                TextureLogo.SetActive(true);
                LableLoading.SetActive(!_disableLableLoading);
                LabelTips.SetActive(true);
            }
        }
        else
        {
            if (_color.a <= 0.0f)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
