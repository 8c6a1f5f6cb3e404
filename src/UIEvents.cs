/*
 * Provides a static, key-based registry that links data sources to UI fields. Each closed UiHookup
 * type keeps its own lazily filled dictionaries, mapping a DataField key to an update event, hide
 * and show events, and the set of registered field objects. Subclasses call RegisterDisplayField
 * when enabled. Other code then pushes values with UpdateUiElement, toggles visibility with
 * HideUiElement and ShowUiElement, or reaches the field objects through GetUiElement and
 * SendAction. The update event remembers its last value, so fields that register later start in
 * the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UpdateEvent<T> : UnityEvent<T>
{
    public T currentValue;

    /// <summary>
    /// Hides the base Invoke; this version is the one called because GetUpdateEvent returns this
    /// type. Storing the value first lets RegisterDisplayField replay it.
    /// </summary>
    public void Invoke(T currentValue)
    {
        this.currentValue = currentValue;
        base.Invoke(currentValue);
    }
}

public abstract class UiHookup<DataField, FieldType, DataType> : MonoBehaviour where DataField : IConvertible
{
    public static Dictionary<DataField, UpdateEvent<DataType>> fieldUpdaters;
    public static Dictionary<DataField, UnityEvent> fieldHiders;
    public static Dictionary<DataField, UnityEvent> fieldShowers;
    public static Dictionary<DataField, HashSet<FieldType>> registeredFields;

    /// <summary>
    /// Scratch holders reused by every call; they carry no state from one call to the next.
    /// </summary>
    private static UpdateEvent<DataType> ue;
    private static UnityEvent he, se;
    private static HashSet<FieldType> fieldSet;

    public abstract void UpdateField(DataType value);
    public abstract void HideField();
    public abstract void ShowField();

    public static void RegisterDisplayField(UiHookup<DataField, FieldType, DataType> dataField, FieldType field, DataField type)
    {
        ue = GetUpdateEvent(type);
        ue.AddListener(dataField.UpdateField);
        // For non-nullable value types such as int, bool or enums the null check always passes, so
        // even a default value that was never sent is pushed to the new field.
        if (ue.currentValue != null || type is bool)
        {
            dataField.UpdateField(ue.currentValue);
        }

        he = GetHideEvent(type);
        he.AddListener(dataField.HideField);
        se = GetShowEvent(type);
        se.AddListener(dataField.ShowField);
        if (registeredFields == null)
        {
            registeredFields = new Dictionary<DataField, HashSet<FieldType>>();
        }
        if (!registeredFields.ContainsKey(type))
        {
            registeredFields.Add(type, new HashSet<FieldType>());
        }
        // The HashSet ignores a second add of the same field object; ColourField and EnableSwitch
        // register null here.
        registeredFields[type].Add(field);
    }

    public static void UnRegisterDisplayField(UiHookup<DataField,FieldType,  DataType> field, DataField type) 
    { 
        // Only the update listener is removed; the hide and show listeners and the
        // registeredFields entry remain.
        GetUpdateEvent(type).RemoveListener(field.UpdateField);
    }

    public static void UpdateUiElement(DataField type, DataType value)
    {
        GetUpdateEvent(type).Invoke(value);
    }

    public static HashSet<FieldType> GetUiElement(DataField type)
    {
        // An unknown key yields a new empty set, so callers can loop over the result without a
        // null check.
        if(registeredFields == null || !registeredFields.ContainsKey(type)) { return new HashSet<FieldType>(); }
        return registeredFields[type];
    }

    public static void SendAction(DataField type, Action<FieldType> action)
    {
        if ((fieldSet = GetUiElement(type)) != null)
        {
            foreach (FieldType field in fieldSet)
            {
                // Null entries, such as those from fields registered with no object, are skipped.
                if (field != null)
                {
                    action(field);
                }
            }
        }
    }

    public static void HideUiElement(DataField type)
    {
        GetHideEvent(type).Invoke();
    }
    public static void ShowUiElement(DataField type)
    {
        GetShowEvent(type).Invoke();
    }

    private static UpdateEvent<DataType> GetUpdateEvent(DataField type)
    {
        if(fieldUpdaters == null)
        {
            fieldUpdaters = new Dictionary<DataField, UpdateEvent<DataType>>();
        }
        if(!fieldUpdaters.ContainsKey(type))
        {
            fieldUpdaters.Add(type, new UpdateEvent<DataType>());
        }
        return fieldUpdaters[type];
    }

    private static UnityEvent GetHideEvent(DataField type)
    {
        if (fieldHiders == null)
        {
            fieldHiders = new Dictionary<DataField, UnityEvent>();
        }
        if (!fieldHiders.ContainsKey(type))
        {
            fieldHiders.Add(type, new UnityEvent());
        }
        return fieldHiders[type];
    }

    private static UnityEvent GetShowEvent(DataField type)
    {
        if (fieldShowers == null)
        {
            fieldShowers = new Dictionary<DataField, UnityEvent>();
        }
        if (!fieldShowers.ContainsKey(type))
        {
            fieldShowers.Add(type, new UnityEvent());
        }
        return fieldShowers[type];
    }
}
