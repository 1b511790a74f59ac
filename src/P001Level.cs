/*
 * ScriptableObject asset holding only a serialized level count.
 */
using UnityEngine;

public sealed class P001Level : ScriptableObject
{
	[SerializeField]
	public int LevelCount;
}
