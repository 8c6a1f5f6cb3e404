/*
 * Numbered set of reusable lists, each created with capacity elementSize; reading an index past
 * the end adds empty lists until that index exists.
 */
using System.Collections.Generic;

public class ListPool<T>
{
	private int elementSize;
	private List<List<T>> pool = new List<List<T>>();

	public ListPool(int numPools, int elementSize)
	{
		this.elementSize = elementSize;

		for(int i = 0; i < numPools; i++)
		{
			pool.Add(new List<T>(elementSize));
		}
	}

	public List<T> this[int index]
	{
		get
		{
			while(index >= pool.Count)
			{
				pool.Add(new List<T>(elementSize));
			}
			return pool[index];
		}
	}
}
