/*
 * Plays a pooled death animation. Trigger hides the viewport bars and HUD, recycles the player,
 * clears the drawn lines and plays animName with its sound, then asks Game to restart after the
 * animation's length. OnDisable sets the boulder sound category back to full volume after
 * DeathSceneObject lowered it.
 */
using UnityEngine;
using Animancer;

public class DeathCutscene : PooledObject
{
    public string animName;
    public Animator animator;
    public string audioId = "DeathAnim_SwordFall";

    public void Trigger()
    {
        ViewportBars.Inst.gameObject.SetActive(false);

        animator.Play(animName, 0, 0);
        AudioController.Play(audioId);

        PanelManager.Instance.DisableScreenInstant(PanelID.HUD);

        if (DWTD4.Game.PlayerInstance)
            Pooling.Recycle(DWTD4.Game.PlayerInstance);

        DWTD4.Game.PlayerInstance = null;

        DrawingManager.Inst.DestroyLines();

        // Waits one frame so the animator has entered the animName state before its length is
        // read; read at once, it would still report the previous state.
        StartCoroutine(EdUtils.NextFrame(() =>
        {
            DWTD4.Game.Inst.DelayedRestart(animator.GetCurrentAnimatorStateInfo(0).length);
        }));
    }

    void OnDisable()
    {
        AudioController.SetCategoryVolume("SFX_BoulderAudio", 1);
    }
}
