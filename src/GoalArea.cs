using UnityEngine;
using DWTD4; // I hate that I have to hardcode this to not get collisions with the Environment class

public class GoalArea : MonoBehaviour
{
	public TimedDestroy pfxPrefab;
	public Transform pfxTarget;
	public float pfxSize;

	private void OnTriggerEnter2D( Collider2D collision )
	{
		// The LevelStarted check makes a second trigger entry do nothing once the level is won.
		if (collision.tag == "Player" && Game.LevelStarted)
		{
			LevelComplete();
		}
	}

	public void LevelComplete()
	{
		//move to new level
		Game.LevelStarted = false;

		// Turning the category down before stopping it keeps any boulder sound from lingering.
		AudioController.SetCategoryVolume("SFX_BoulderAudio", 0.01f);
		AudioController.StopCategory("Looped_SFX", 0f);
		AudioController.StopCategory("SFX_BoulderAudio", 0f);

		AudioController.Play("Player_Goal_Get");
		AudioController.Play("UI_Goal_Get");
		AudioController.Play("UI_EOR_Cheering");

		Game.Inst.SegmentTransition(true, false, false);

		//this is all because changing level change PlayerInstance. Yeah. I'm sure this can be cleaned up quite a bit
		if (Game.PlayerInstance && Game.PlayerInstance.CurrentArt)
		{
			Game.PlayerInstance.CurrentArt.Anim.Play("Win", 0, 0);
			// Vertical movement stays free so the player can still fall or land during the win
			// animation.
			Game.PlayerInstance.rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
		}

		// Disabling this component stops further trigger handling.
		enabled = false;
	}
}
