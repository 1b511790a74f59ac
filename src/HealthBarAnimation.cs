/*
 * Scrolls the UITexture's UV rectangle sideways by uvSpeed per second. When x passes +1 or -1 it
 * shifts back by one, so the texture loops.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarAnimation : MonoBehaviour
{
	private UITexture texture;

	public float uvSpeed = 1f;

	private bool isAnimating = true;

	private void Start()
	{
		texture = gameObject.GetComponent<UITexture>();
	}

	private void Update()
	{
		if (isAnimating)
		{
			Rect uvRect = texture.uvRect;
			uvRect.x += uvSpeed * Time.deltaTime;
			if (uvRect.x > 1f)
			{
				uvRect.x -= 1f;
			}
			else if (uvRect.x < -1f)
			{
				uvRect.x += 1f;
			}
			texture.uvRect = uvRect;
		}
	}
}
