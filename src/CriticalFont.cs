/*
 * Counts a child label up to a target number, then plays the bao animation once on a child named
 * Key. SetValue starts the count, and Update moves from counting (1) to the one-time animation (2)
 * to idle (3).
 */
using UnityEngine;

public class CriticalFont : MonoBehaviour
{
	int mCurValue;
	int mTagValue;
	byte mStep;
	UILabel mlabel;
	int mAddValue = 1;
	
	// Use this for initialization
	void Start ()
	{
		mlabel = gameObject.GetComponentInChildren<UILabel>();
		mlabel.font.horizontalSpacing = 8;
		mlabel.gameObject.AddComponent<UIPopoFont>();
	}
	
	public void SetValue(int nValue)
	{
		mTagValue = nValue;
		// About ten frames: 250 gives a step of 25, and any target under 10 gives a step of 1.
		mAddValue = mTagValue/10;
		if(mAddValue < 1)
			mAddValue = 1;
		mStep = 1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mStep == 1)
		{
			if(mCurValue < mTagValue)
			{
				mCurValue += mAddValue;
				
				if(mCurValue >= mTagValue)
				{
					mCurValue = mTagValue;
					
					mStep = 2;
				}
			}
			
			mlabel.text = mCurValue.ToString();
		}
		else if(mStep == 2)
		{
			Transform tn = transform.FindChild("Key");
			if(tn != null)
			{
				tn.animation.Play("bao");
			}
			
			mStep = 3;
		}
	} 
}
