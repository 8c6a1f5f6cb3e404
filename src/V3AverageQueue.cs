/*
 * Moving average of the last length vectors: Update drops the oldest entries until there is room,
 * appends the new one and averages through EdUtils.Average.
 */
using System.Collections.Generic;
using UnityEngine;

public class V3AverageQueue
{
	private int length;
	private List<Vector3> queue;
	
	public V3AverageQueue(int length)
	{
		this.length = length;
		this.queue = new List<Vector3>();
	}

	public Vector3 Update(Vector3 next)
	{
		while (queue.Count >= length)
		{
			queue.RemoveAt(0);
		}

		queue.Add(next);

		return EdUtils.Average(queue);
	}
}
