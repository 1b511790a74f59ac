/*
 * Base behaviour for obstacles on the road. Its children stay hidden until the obstacle's left
 * edge enters the right half of the main camera's viewport. StartAni then shows them and may take
 * a photo. Once the right edge leaves the screen to the left, the obstacle destroys itself. The
 * edges are recomputed every frame from its position plus or minus half the BoxCollider2D width.
 * Both Hit overloads are empty hooks for subclasses.
 */
using UnityEngine;

public class P001Obstacle : MonoBehaviour
{
	private PBase pbase;

	protected Vector3 mLeftOffsetPos = Vector3.zero;

	protected bool mIsAniStart;

	protected bool mIsHit;

	private Camera mainCamera;

	private Vector3 startPos;

	private Vector3 endPos;

	private Vector3 startPosView;

	private Vector3 endPosView;

	protected virtual void Awake()
	{
		mLeftOffsetPos = new Vector3(gameObject.GetComponent<BoxCollider2D>().size.x / 2f, 0f, 0f);
		pbase = GameObject.Find("PBase").GetComponent<PBase>();
		mainCamera = Camera.main;
		DisableChildren();
	}

	private void DisableChildren()
	{
		int childCount = gameObject.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			gameObject.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void EnableChildren()
	{
		int childCount = gameObject.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			gameObject.transform.GetChild(i).gameObject.SetActive(true);
		}
	}

	public virtual void Hit()
	{
	}

	public virtual void Hit(GameObject go)
	{
	}

	public virtual void StartAni()
	{
		mIsAniStart = true;
		EnableChildren();
		// Random.Range(0, 100) yields 0 to 99, so 0 to 19 pass: about a 20% chance each time an
		// obstacle starts, if PBase allows a photo.
		if (Random.Range(0, 100) < 20 && pbase.CheckCanTakePhoto())
		{
			pbase.TakePhotoInGame();
		}
	}

	public virtual void EndAni()
	{
		mIsAniStart = false;
		Object.Destroy(gameObject);
	}

	protected virtual void Update()
	{
		startPos = transform.position - mLeftOffsetPos;
		endPos = transform.position + mLeftOffsetPos;
		startPosView = mainCamera.WorldToViewportPoint(startPos);
		endPosView = mainCamera.WorldToViewportPoint(endPos);
		if (startPosView.x < 1f && startPosView.x > 0.5f)
		{
			if (!mIsAniStart && !mIsHit)
			{
				StartAni();
			}
		}
		else if (endPosView.x < 0f)
		{
			EndAni();
		}
	}
}
