using UnityEngine;

public class SpriteAlpha : MonoBehaviour
{
	UISprite mSprite;
	float mfStartTime;
	float mfAlpha = 1.0f;
	
	// Use this for initialization
	void Start ()
	{
		mSprite = gameObject.GetComponent<UISprite>();
		mfStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// After 0.25 s, alpha drops 0.02 per frame, so the fade takes 50 frames and its length
		// depends on frame rate.
		if(Time.time - mfStartTime > 0.25f)
		{
			if(mfAlpha > 0)
			{
				mfAlpha -= 0.02f;	
				mSprite.color = new Color(1.0f,1.0f,1.0f,mfAlpha);
			}
		}
	}
}
