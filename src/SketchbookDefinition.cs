/*
 * Defines per-level data and the sketchbook asset with its star requirement, art and colours.
 * Unlocked and StarsEarned are properties, so Unity does not serialize them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public bool Unlocked { get; set; }
    public string path;
    public Sprite screenshotSprite;
    public DWTD4.Environment environment;
    public CharacterArt CharacterArt
    {
        get
        {
            // Casts the environment enum to an index, so characterArtAssignments needs an entry
            // for each environment value, in enum order.
            return DWTD4.Game.Inst.characterArtAssignments[(int)environment];
        }
    }
    public int pctPlayersBeaten;
}

[CreateAssetMenu(fileName = "Sketchbook_", menuName = "Sketchbook Definition", order = 1)]
public class SketchbookDefinition : ScriptableObject
{
    public int starsRequired = 0;
    [SerializeField, HideInInspector] LevelDefinition[] levelDefinitions = null;
    public Sprite sprite;
    public List<LevelData> levelPaths = new List<LevelData>();
    public bool Unlocked { get; set; }
    public int StarsEarned { get; set; }
    public Color bgColor = Color.white;
    public Color shadowColor = Color.white;
    public Color frameColor = Color.white;
}
