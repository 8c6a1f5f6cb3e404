/*
 * Binds an Animator to a keyed UI slot: each value sent for its DataField key fires as an animator
 * trigger, and hide or show requests toggle this GameObject.
 */
using UnityEngine;

public class AnimationField : UiHookup<AnimationField.DataField, Animator, string>
{
    public DataField type;

    private Animator anim;

    private void OnEnable()
    {
        if(!anim)
        {
            anim = GetComponent<Animator>();
            RegisterDisplayField(this, anim, type);
        }
    }

    private void OnDisable()
    {
        if(anim)
        {  
            // Clearing anim makes the next OnEnable register again. HideField deactivating the
            // object also reaches this method, so updates stop until the object is shown again.
            anim = null;
            UnRegisterDisplayField(this, type);
        }
    }

    public override void UpdateField(string s)
    {
        anim.SetTrigger(s);
    }

    public override void HideField()
    {
        gameObject.SetActive(false);
    }

    public override void ShowField()
    {
        gameObject.SetActive(true);
    }

    public enum DataField
    {
        Status,
        NewHighScore,
        EorScore,
        GestureTap,
        GestureHold,
        GestureRelease,
        RoundTime
    }
}
