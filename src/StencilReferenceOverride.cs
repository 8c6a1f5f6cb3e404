/*
 * Declares an empty component with no fields or behaviour of its own.
 */
using DWTD4;
using UnityEngine;

public class StencilReferenceOverride : MonoBehaviour
{
}
