/*
 * Adapts a 3D animated actor to the ActorFighter interface: PlayAni cross-fades to the named clip,
 * and Update plays idle again once no clip is running. PlayAni and Update both need an Animation
 * among the children.
 */
using UnityEngine;

public class ActorFighter3D : Actor, ActorFighter {

	private bool mIsPlaying;
	private Animation mAnimation;
	private string mIdleAnimationName;
	private bool mIsLeft;
	public override void Awake ()
	{
		base.Awake ();
		mIsPlaying = false;
		mAnimation = this.gameObject.GetComponentInChildren<Animation>();
		mIsLeft = false;
		mIdleAnimationName = "idle";
		if(mAnimation != null) {
			mAnimation.Play(mIdleAnimationName);
		}
	}

	#region ActorFighter implementation
	public float GetHeight () {
		return height;
	}

	public float GetWidth () {
		return width;
	}

	public bool IsLeft () {
		return mIsLeft;
	}
	
	public void SetIsLeft(bool isLeft)
	{
		mIsLeft = isLeft;
	}

	public bool IsPlaying () {
		return mIsPlaying;
	}

	public void PlayAni (string strAniName, float speed)
	{
		mIsPlaying = true;
		mAnimation.CrossFade(strAniName);
		// The speed goes to every clip on the component, idle included, and stays until the next
		// PlayAni.
		foreach(AnimationState state in mAnimation) {
			state.speed = speed;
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
		if(mIsPlaying && !mAnimation.isPlaying) {
			mAnimation.Play(mIdleAnimationName);
			mIsPlaying = false;
		}
	}
}
