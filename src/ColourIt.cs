/*
 * Holds the ordered list of colouring-in paths, edited as a reorderable array, and keeps the
 * colouring mode's current level index in PlayerPrefs. Awake registers the instance as Inst.
 */
using UnityEngine;
using Malee;
using System;

[Serializable]
public class ColourItPath
{
    public string path;
}

public class ColourIt : MonoBehaviour
{
    [Reorderable]
    public ColourItPathList colouringPaths;

    public static ColourIt Inst { get; private set; }

    public static int CurrentLevelIndex
    {
        get => PlayerPrefs.GetInt("ColourItCurrentLevelIndex", 0);
        set => PlayerPrefs.SetInt("ColourItCurrentLevelIndex", value);
    }

    void Awake()
    {
        Inst = this;
    }

    [Serializable] public class ColourItPathList : ReorderableArray<ColourItPath> { }
}
