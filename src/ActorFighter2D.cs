/*
 * Adapts a 2D sprite actor to the ActorFighter interface. Generic names such as attack or dam map
 * to the sprite's clip names, and Update returns to stand01 once a clip started by PlayAni stops
 * playing. Height and width come from the stand01 frame read in Actor2D.Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorFighter2D : Actor2D, ActorFighter {
	
	private bool mIsPlaying;
	private Dictionary<string, string> mAnimationConvert;
	private bool mIsLeft;
	public override void Awake ()
	{
		base.Awake ();
		mIsPlaying = false;
		mIsLeft = false;
		mAnimationConvert = new Dictionary<string, string>();
		mAnimationConvert["attack"] = "att01";
		mAnimationConvert["idle"] = "stand01";
		mAnimationConvert["dam"] = "bruise01";
		mAnimationConvert["run"] = "run01";
	}

	#region ActorFighter implementation

	public float GetHeight ()
	{
		return height;
	}

	public float GetWidth ()
	{
		return width;
	}

	public bool IsLeft ()
	{
		return mIsLeft;
	}
	
	public void SetIsLeft(bool isLeft)
	{
		mIsLeft = isLeft;
	}

	public bool IsPlaying ()
	{
		return mIsPlaying;
	}

	public void PlayAni (string strAniName, float speed)
	{
		mIsPlaying = true;
		// An unmapped name leaves the clip unchanged but still sets mIsPlaying.
		if(mAnimationConvert.ContainsKey(strAniName)) {
			ChangeAnimation(mAnimationConvert[strAniName], speed);
		}
	}

	public SpriteActInfo GetActInfo ()
	{
		return mActInfo;
	}

	#endregion

	public override void Update ()
	{
		base.Update ();
		if(mIsPlaying && !IsPlaying(mCurAnimationName)) {
			if(mAnimationConvert.ContainsKey("idle")) {
				ChangeAnimation(mAnimationConvert["idle"]);
			}
			mIsPlaying = false;
		}
	}
}
