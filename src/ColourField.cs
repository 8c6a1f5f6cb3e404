/*
 * Pushes a colour sent for the Popup key onto UI graphics, outline or shadow effects, or a
 * particle system. OnEnable fills the component slot chosen by fieldType from this GameObject when
 * it was not assigned by hand, then registers once with no field object. Each update runs a
 * coroutine on the shared Game instance that colours every slot that is set, not only the one
 * fieldType picked.
 */
using DWTD4;
using DWTD4.Popup;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ColourField : UiHookup<ColourField.DataField, Graphic, Color?>
{
    public DataField type;
    public FieldType fieldType;
    [Header("Optional manual assignment:")]
    public Graphic         fieldGraphic;
    public Outline         fieldOutline;
    public Shadow          fieldShadow;
    public ParticleSystem  fieldPfx;
    private bool registered;

    private void OnEnable()
    {
        switch (fieldType)
        {
            case FieldType.Image:
            case FieldType.Text:
                // A manually assigned component is kept; the slot for fieldType is filled only when
                // empty.
                if (!fieldGraphic)
                {
                    fieldGraphic = GetComponent<Graphic>();
                }
                break;
            case FieldType.TextOutline:
                if (!fieldOutline)
                {
                    fieldOutline = GetComponent<Outline>();
                }
                break;
            case FieldType.TextShadow:
                if (!fieldShadow)
                {
                    fieldShadow = GetComponent<Shadow>();
                }
                break;
            case FieldType.Pfx:
                if (!fieldPfx)
                {
                    fieldPfx = GetComponent<ParticleSystem>();
                }
                break;
        }
        if (!registered)
        {
            RegisterDisplayField(this, null, type);
            registered = true;
        }
    }

    /// <summary>
    /// color must hold a value, since .Value is read. Registration replays only non-null stored
    /// values, so a fresh field gets no colour until one is sent.
    /// </summary>
    public override void UpdateField(Color? color)   
    {
        Game.Inst.StartCoroutine(UpdateFieldCr(color.Value));
    }

    /// <summary>
    /// Everything before the yield runs inside StartCoroutine itself, so the colours are applied
    /// during the UpdateField call and the coroutine ends one frame later.
    /// </summary>
    private IEnumerator UpdateFieldCr(Color color)
    {
        if (fieldGraphic)
        {
            fieldGraphic.color = color;
        }

        if (fieldOutline)
        {
            fieldOutline.effectColor = color;
        }

        if (fieldShadow)
        {
            fieldShadow.effectColor = color;
        }

        if (fieldPfx)
        {
            fieldPfx.startColor = color;
        }

        yield return null;
    }

    /// <summary>
    /// Needs fieldGraphic to be set, so for the outline, shadow or particle types it must be
    /// assigned by hand.
    /// </summary>
    public override void HideField()
    {
        fieldGraphic.gameObject.SetActive(false);
    }

    public override void ShowField()
    {
        fieldGraphic.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    public enum DataField
    {
        Popup
    }

    public enum FieldType
    {
        Image,
        Text,
        TextOutline,
        TextShadow,
        Pfx
    }
}
