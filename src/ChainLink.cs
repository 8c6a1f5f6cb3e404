/*
 * Gives ChainSpawner access to a link prefab's hinge joint and sprite.
 */
using UnityEngine;

public class ChainLink : MonoBehaviour
{
    public HingeJoint2D hingeJoint;
    public SpriteRenderer sprite;
}
