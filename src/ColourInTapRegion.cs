/*
 * Marks a tappable object with a region index; it has no behaviour of its own.
 */
using UnityEngine;
using Malee;

public class ColourInTapRegion : MonoBehaviour
{
    public int regionIndex;
}
