/*
 * An asset holding one season's sketchbooks, menu visuals, skin name, title text id and unlock
 * product id.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Season_", menuName = "Season Definition", order = 2)]
public class SeasonDefinition : ScriptableObject
{
    [Tooltip("" +
        "Order:\n" +
        "Metro\n" +
        "Outdoor\n" +
        "Construction\n" +
        "Medieval\n" +
        "Space\n" +
        "Winter")]
    public Color[] backgroundColorAssignments;
    public List<SketchbookDefinition> sketchbookDefinitions = new List<SketchbookDefinition>();
    /// <summary>
    /// As a property, this is not serialized, so it holds only runtime state.
    /// </summary>
    public bool Unlocked { get; set; }
    public string characterSkinName = "default";
    public LocIDs titleId;
    public GameObject menuAnim;
    public Color menuTitleColor;
    public string unlockProductId;
}
