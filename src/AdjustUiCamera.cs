/*
 * Sizes the UI orthographic camera by the larger standard-to-actual screen ratio and stores that
 * size in L2U.
 */
using UnityEngine;

public class AdjustUiCamera : MonoBehaviour 
{
	void Start () 
    {
		float widthScale = Game.STD_SCREEN_WIDTH / Screen.width;
		float heightScale = Game.STD_SCREEN_HEIGHT / Screen.height;
		float size = Mathf.Max(widthScale, heightScale);  //保证屏幕比例不大于960 / 640
		camera.orthographicSize = size;
        L2U.UI_CAMERA_ORTHO_SIZE = size; //目前系统脚本里面还在使用这个变量
	}
}
