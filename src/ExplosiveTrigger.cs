/*
 * Exposes two events: onReset fires whenever the segment initialises it, onTrigger whenever
 * Trigger is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class ExplosiveTrigger : ResettableObject 
{
    public UnityEvent onTrigger;
    public UnityEvent onReset;

	public override void Init(LevelSegment _segment)
	{
        onReset?.Invoke();
    }

    public void Trigger()
    {
        onTrigger?.Invoke();
    }
}
