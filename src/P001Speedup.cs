/*
 * Obstacle that destroys itself when the parameterless Hit is called.
 */
using UnityEngine;

public class P001Speedup : P001Obstacle
{
	private void Start()
	{
	}

	public override void Hit()
	{
		Object.Destroy(gameObject);
	}
}
