/*
 * Pickup for an object named exactly "candy", on either collision or trigger. On contact it
 * disables its BoxCollider2D so it reacts once, then shrinks to nothing over 0.5 s.
 */
using DG.Tweening;
using UnityEngine;

public class P002Icecream : MonoBehaviour
{
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.name == "candy")
		{
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			gameObject.transform.DOScale(Vector3.zero, 0.5f);
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.name == "candy")
		{
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			gameObject.transform.DOScale(Vector3.zero, 0.5f);
		}
	}
}
