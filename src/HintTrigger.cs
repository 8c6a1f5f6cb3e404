using UnityEngine;
using DWTD4; // I hate that I have to hardcode this to not get collisions with the Environment class

public class HintTrigger : ResettableObject
{
	public GameObject hintPrompt;
	public float delay;

	Collider2D collider;

	public override void Init( LevelSegment _segment )
	{
		// Cached once; Init runs again on every segment reset.
		if (!collider)
		{
			collider = GetComponent<Collider2D>();
		}

		collider.enabled = true;

		if (hintPrompt)
		{
			hintPrompt.SetActive(false);
		}
	}

	void OnTriggerEnter2D( Collider2D collision )
	{
		if (Game.Inst.ShouldShowHint && collision.tag == "Player")
		{
			// The collider is disabled at once, so a second entry before the delay ends cannot
			// start another delayed prompt and advance the hint index again.
			collider.enabled = false;
			StartCoroutine(EdUtils.Delay(delay, () =>
			{
				if (hintPrompt)
				{
					hintPrompt.SetActive(true);
				}

				Game.Inst.SetPausedForHint(true);
				Game.Inst.CurrentLevelSegment.CurrentHintIndex++;
				Game.Inst.CurrentLevelSegment.SetHintsEnabled(true);

				collider.enabled = false;
			}));
		}
	}
}
