/*
 * Sign obstacle. Hit(go) plays a sound, disables go's BoxCollider2D so it triggers once, and
 * shakes go if it has an Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class P001Sign : P001Obstacle
{
	public override void StartAni()
	{
		base.StartAni();
	}

	public override void Hit(GameObject go)
	{
		base.Hit(go);
		Common.PlaySoundEffect("P001:p001_hitsign");
		go.GetComponent<BoxCollider2D>().enabled = false;
		Animator animator = go.GetComponent<Animator>();
		if (animator)
		{
			animator.Play("SignShake");
		}
	}
}
