/*
 * Level asset holding a name, environment, character art, segments and screenshot, made from the
 * Level Definition menu.
 */
using UnityEngine;
using DWTD4;

[CreateAssetMenu(fileName = "Level_", menuName = "Level Definition", order = 1)]
public class LevelDefinition : ScriptableObject
{
	public string levelName;
	public Environment environment;
	[SerializeField] private CharacterArt characterArt;
	public LevelSegment[] levels;
	public LevelSegment level;
	public Sprite screenshotSprite;

	public CharacterArt CharacterArt => characterArt;
}
