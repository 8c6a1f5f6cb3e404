/*
 * Holds the list of drawing levels and the tuning shared by draw-in mode: line widths, dotted-line
 * scrolling, and rating materials and colours. Progress lives in PlayerPrefs: the current level,
 * prize level and progress, and a best star rating per drawing. UpdateLockedStates derives each
 * DrawPath's Unlocked flag from those ratings, since Unlocked is an auto-property that Unity does
 * not serialize.
 */
using UnityEngine;
using Malee;
using System;

[Serializable]
public class DrawPath
{
    public string path;
    public bool Unlocked { get; set; } = false;
}

public class DrawIn : MonoBehaviour
{
    /// <summary>
    /// Values serve as indices into ratingMaterials and are compared as integers in
    /// DrawInDefinition.
    /// </summary>
    public enum Rating
    {
        TooShort = 0,
        Poor,
        Good,
        Great,
        Perfect,
        TooLong
    }

    [Reorderable]
    public DrawPathList drawingPaths;
    public int[] coinsPerStar;
    public Material dottedLineMaterial;
    public Material outlineMaterial;
    public float dottedLineScale;
    public float dottedLineSpeed;
    public Material[] ratingMaterials;
    public float[] ratingSegments = new float[] { 0.6f, 0.2f, 0.1f, 0.1f };
    public Color[] ratingColors = new Color[] { Color.black, Color.red, Color.yellow, Color.green };
    public float lineWidth = 0.025f;
    public float lineGrowthSpeed;
    public float badStateOutlineWidth = 0.02f;
    public float menuOutlineWidth = 0.02f;
    public float perfectLeeway = 0.05f;

    public static DrawIn Inst { get; private set; }

    public DrawPath CurrentLevelPrefab
    {
        // CurrentLevelIndex must be a valid index into drawingPaths.
        get => drawingPaths[CurrentLevelIndex];
    }

    public int CurrentStarRating => GetStarRating(CurrentLevelIndex);

    public static int CurrentLevelIndex
    {
        get => PlayerPrefs.GetInt("CurrentLevelIndex", 0);
        set => PlayerPrefs.SetInt("CurrentLevelIndex", value);
    }

    public static int PrizeLevel
    {
        get => PlayerPrefs.GetInt("PrizeLevel", 0);
        set => PlayerPrefs.SetInt("PrizeLevel", value);
    }

    public static int PrizeProgress
    {
        get => PlayerPrefs.GetInt("PrizeProgress", 0);
        set => PlayerPrefs.SetInt("PrizeProgress", value);
    }

    public int GetStarRating(int selectedDrawing)
    {
        return PlayerPrefs.GetInt(string.Format("DrawIn_StarRating_{0}", selectedDrawing), 0);
    }

    public void SetStarRating(int stars)
    {
        SetStarRating(CurrentLevelIndex, stars);
    }

    public void SetStarRating(int drawingIndex, int stars)
    {
        // Only ratings 1 to 4 (Poor to Perfect) are stored, and only when they beat the saved
        // best. TooShort and TooLong are ignored.
        if (stars > 0 && stars < 5 && stars > GetStarRating(drawingIndex))
        {
            PlayerPrefs.SetInt(string.Format("DrawIn_StarRating_{0}", drawingIndex), stars);
        }
    }

    public void UpdateLockedStates()
    {
        bool firstLockState = true;

        for (int i = 0; i < drawingPaths.Count; i++)
        {
            // A drawing is unlocked if it is the first one or the drawing before it has any stored
            // rating. For example, ratings 2, 0, 3 give unlocked, unlocked, locked.
            drawingPaths[i].Unlocked = firstLockState;

            firstLockState = GetStarRating(i) > 0;
        }
    }

    void Awake()
    {
        Inst = this;
    }

    [Serializable] public class DrawingDefinitionList : ReorderableArray<DrawInDefinition> { }
    [Serializable] public class DrawPathList : ReorderableArray<DrawPath> { }
}
