/*
 * Applies this object's local position and rotation to the main camera as an offset, skipping the
 * first LateUpdate after each enable.
 */
using UnityEngine;

// 注意：测试的时候请勿删除该component！！！
[ExecuteInEditMode]
class FxScreenShake : MonoBehaviour
{
    private bool _firstUpdateAfterEnabled;

    void OnEnable()
    {
        _firstUpdateAfterEnabled = true;
    }

    void Update()
    {
        
    }

    void LateUpdate()
    {
        // 性能优化：屏幕抖动特效播放时，有且仅能有一次LateUpdate调用
        if (_firstUpdateAfterEnabled)
        {
            _firstUpdateAfterEnabled = false;
        }
        else
        {
            // WARNING: 若该效果无法正常work，尽量不要修改本句代码，即把Camera.main硬编码进去，因为有可能各渲染pipeline中有用拷贝的camera
            Camera.main.transform.position = gameObject.transform.localPosition + Camera.main.transform.position;
            Camera.main.transform.rotation = gameObject.transform.localRotation * Camera.main.transform.rotation;
        }
    }
}
