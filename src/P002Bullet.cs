/*
 * Moves a projectile along pathList with DOTween at the constant speed bulletSpeed, after
 * startDelayTime and a shoot sound, spinning it every frame. When the path ends, it keeps flying
 * in the last segment's direction and is destroyed one second after it leaves the viewport. Bomb
 * and Hide stop the tween and play an exit animation, and OnBombAniFinish destroys the object.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class P002Bullet : MonoBehaviour
{
	public List<Vector3> pathList;

	public float bulletSpeed = 5f;

	public float bulletRotateSpeed = 360f;

	public float startDelayTime;

	private float elispeTime;

	private bool isStart;

	private bool isPathFinish;

	private Animator mAnimator;

	private Vector3 lastDirection = Vector3.zero;

	private bool isBomb;

	private bool isDestroy;

	private void Awake()
	{
		mAnimator = gameObject.GetComponent<Animator>();
	}

	private void Start()
	{
	}

	public void StartMove()
	{
		isStart = true;
		float totalLength = 0f;
		// Sums segment lengths so that duration equals length divided by speed. For example, 0 →
		// (3,4) → (3,10) is 5 + 6 = 11 units, or 2.2 s at speed 5. lastDirection ends up as the
		// final segment's direction, and stays zero for paths with fewer than two points.
		for (int i = 0; i < pathList.Count - 1; i++)
		{
			totalLength += Vector3.Distance(pathList[i], pathList[i + 1]);
			lastDirection = (pathList[i + 1] - pathList[i]).normalized;
		}
		float duration = totalLength / bulletSpeed;
		Sequence s = DOTween.Sequence();
		s.AppendInterval(startDelayTime);
		s.AppendCallback(delegate
		{
			Common.PlaySoundEffect("P002:p002_shoot");
		});
		s.Append(gameObject.transform.DOPath(pathList.ToArray(), duration, PathType.Linear).SetEase(Ease.Linear));
		// The "StartMove" id lets Bomb and Hide kill this sequence, including the callback that
		// sets isPathFinish.
		TweenSettingsExtensions.SetId(s.AppendCallback(delegate
		{
			isPathFinish = true;
		}), "StartMove");
	}

	public void Bomb()
	{
		isBomb = true;
		DOTween.Kill("StartMove");
		gameObject.transform.DOKill();
		mAnimator.Play("ballOut");
	}

	public void Hide()
	{
		// Skips a bullet already destroyed, since Hide can arrive by delayed Invoke, and one
		// already bombed or hidden.
		if (!(this == null) && !isBomb)
		{
			isBomb = true;
			DOTween.Kill("StartMove");
			gameObject.transform.DOKill();
			mAnimator.Play("ballHide");
		}
	}

	public void OnBombAniFinish()
	{
		Object.Destroy(gameObject);
	}

	private void Update()
	{
		// Once bombed or hidden, the bullet neither moves nor spins while its exit animation
		// plays.
		if (isBomb)
		{
			return;
		}
		if (isPathFinish)
		{
			gameObject.transform.Translate(lastDirection * Time.deltaTime * bulletSpeed, Space.World);
			if (!isDestroy)
			{
				Vector3 viewportPos = Camera.main.WorldToViewportPoint(gameObject.transform.position);
				if (viewportPos.x < 0f || viewportPos.x >= 1f || viewportPos.y <= 0f || viewportPos.y >= 1f)
				{
					isDestroy = true;
					Object.Destroy(gameObject, 1f);
				}
			}
		}
		gameObject.transform.Rotate(Vector3.forward, bulletRotateSpeed * Time.deltaTime);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
	}
}
