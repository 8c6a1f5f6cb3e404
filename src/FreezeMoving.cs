/*
 * Holds a static freeze flag and caches a Rigidbody2D in Init.
 */
using UnityEngine;

public class FreezeMoving : MonoBehaviour
{
    Rigidbody2D rb;

    public static bool freeze;

    internal void Init()
    {
        rb = GetComponent<Rigidbody2D>();
    }
    void Update()
    {
    }
}
