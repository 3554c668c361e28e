using UnityEngine;
/// <summary>
/// Forces a UITexture or UISprite to 960×640 and stretches one axis to suit the screen's aspect
/// ratio.
/// </summary>
public class AutoResizeToFillScreen : MonoBehaviour {
	float WIDTH = 960f;
	float HEIGHT = 640f;
	
	// Use this for initialization
	void Start ()
	{

		UITexture spriteUI = this.gameObject.GetComponent<UITexture>();

		
		if(spriteUI != null)
		{
			spriteUI.width = (int)WIDTH;
			spriteUI.height = (int)HEIGHT;
			
			_SetGameObjectScaleToFillScreen(WIDTH, HEIGHT);
		}
		else
		{
			UISprite spriteUI1 = this.gameObject.GetComponent<UISprite>();
			
			if(spriteUI1 != null)
			{
				spriteUI1.width = (int)WIDTH;
				spriteUI1.height = (int)HEIGHT;	
				_SetGameObjectScaleToFillScreen(WIDTH, HEIGHT);
			}
		}
	}
	
	private void _SetGameObjectScaleToFillScreen(float width, float height)
	{
		float screenRatio = (float)Screen.width  / Screen.height;
		float spriteRatio = (float)width / height;
		
		float screenRatio2 = 3.0f / 2.0f;
		
		float ratioScale = 1.0f;
		if(screenRatio > spriteRatio)
		{
			// A screen wider than 3:2 stretches x. On a 16:9 screen, 1.778 / 1.5 gives about
			// 1.185.
			ratioScale = screenRatio / spriteRatio;	
			this.gameObject.transform.localScale = new Vector3(ratioScale, 1.0f, 1.0f);
		}
		else if (screenRatio < screenRatio2)
		{
			// A screen narrower than 3:2 stretches y. On a 4:3 screen, 1.5 / 1.333 gives 1.125.
			ratioScale = screenRatio2 / screenRatio;	
			this.gameObject.transform.localScale = new Vector3(1.0f, ratioScale, 1.0f);
		}
	}
}
