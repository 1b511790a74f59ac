/*
 * Keeps a Spine character cycling through non-looping idle variants by choosing the next animation
 * each time one completes.
 */
using UnityEngine;
using Spine.Unity;
using System;
using AnimationState = Spine.AnimationState;
using Spine;

public class P101TrainingCandy : MonoBehaviour 
{
	SkeletonAnimation mCandySk;

	// Use this for initialization
	void Start () 
	{
		mCandySk = gameObject.GetComponent<SkeletonAnimation> ();
		mCandySk.state.Complete += OnCandyComplete;
	}

	/// <summary>
	/// Think and special animations return to idle. After idle, Range(0,100) chooses the next: 0–49
	/// gives idle (50%), 50–74 think (25%), 75–99 special (25%). Other animations end the chain.
	/// </summary>
	void OnCandyComplete(TrackEntry trackEntry)
	{
		if (trackEntry.animation.name == "aniThink" || trackEntry.animation.name == "aniSpecial") {
			mCandySk.state.SetAnimation (0, "aniIdle", false);
		} else if (trackEntry.animation.name == "aniIdle") {
			int random = UnityEngine.Random.Range (0, 100);
			if (random < 50) {
				mCandySk.state.SetAnimation (0, "aniIdle", false);
			} else if (random < 75) {
				mCandySk.state.SetAnimation (0, "aniThink", false);
			} else {
				mCandySk.state.SetAnimation (0, "aniSpecial", false);
			}
		}
	}
}
