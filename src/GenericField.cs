/*
 * Lets callers send an action to run on each GameObject in an inspector-set array keyed by
 * DataField, and toggles all of those objects on hide or show.
 */
using System;
using UnityEngine;

public class GenericField : UiHookup<GenericField.DataField, GameObject[], Action<GameObject>>
{
    public DataField type;
    public GameObject[] gameObjects;
    private bool registered = false;

    public static void InitValues()
    {
    }

    private void OnEnable()
    {
        if (!registered)
        {
            RegisterDisplayField(this, gameObjects, type);
            registered = true;
        }
    }

    /// <summary>
    /// Because the value is a delegate, registration replays it only after one has been sent; from
    /// then on, the last action also runs on fields that register later.
    /// </summary>
    public override void UpdateField(Action<GameObject> value)
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            value(gameObjects[i]);
        }
    }

    public override void HideField()
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].SetActive(false);
        }
    }

    public override void ShowField()
    {
        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i].SetActive(true);
        }
    }

    public enum DataField
    {
        FreeCoinsButtonPfx
    }
}
