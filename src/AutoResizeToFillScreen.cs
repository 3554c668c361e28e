/*
 * On Start, sizes the UITexture on this object, or the UISprite when there is no texture, to the
 * standard screen size from Game. It then stretches the object's local scale on one axis so the
 * widget covers the actual screen. With neither component present, nothing changes.
 */
using UnityEngine;
public class AutoResizeToFillScreen : MonoBehaviour {
	float WIDTH = Game.STD_SCREEN_WIDTH;
	float HEIGHT = Game.STD_SCREEN_HEIGHT;
	
	// Use this for initialization
	void Start ()
	{

		UITexture texture = this.gameObject.GetComponent<UITexture>();

		
		if(texture != null)
		{
			texture.width = (int)WIDTH;
			texture.height = (int)HEIGHT;
			
			_SetGameObjectScaleToFillScreen(WIDTH, HEIGHT);
		}
		else
		{
			UISprite sprite = this.gameObject.GetComponent<UISprite>();
			
			if(sprite != null)
			{
				sprite.width = (int)WIDTH;
				sprite.height = (int)HEIGHT;	
				_SetGameObjectScaleToFillScreen(WIDTH, HEIGHT);
			}
		}
	}
	
	/// <summary>
	/// A screen wider than the sprite stretches x: a 16:9 screen (1.778) over a 3:2 sprite gives
	/// 1.185. A screen narrower than 3:2 stretches y: 4:3 (1.333) gives 1.125. Between the two
	/// ratios, the scale is left as it is.
	/// </summary>
	private void _SetGameObjectScaleToFillScreen(float width, float height)
	{
		float screenRatio = (float)Screen.width  / Screen.height;
		float spriteRatio = width / height;
		
		float minRatio = 3.0f / 2.0f;
		
		float ratioScale = 1.0f;
		if(screenRatio > spriteRatio)
		{
			ratioScale = screenRatio / spriteRatio;	
			this.gameObject.transform.localScale = new Vector3(ratioScale, 1.0f, 1.0f);
		}
		else if (screenRatio < minRatio)
		{
			ratioScale = minRatio / screenRatio;	
			this.gameObject.transform.localScale = new Vector3(1.0f, ratioScale, 1.0f);
		}
	}
}
