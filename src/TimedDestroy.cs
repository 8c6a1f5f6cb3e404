/*
 * Returns this pooled object to the pool after a delay instead of destroying it.
 */
using Ingame;
using UnityEngine;

public class TimedDestroy : PooledObject
{
	public void Destroy(float _delay)
	{
		StartCoroutine(EdUtils.Delay(_delay, () => { Pooling.Recycle(this); }));
	}
}
