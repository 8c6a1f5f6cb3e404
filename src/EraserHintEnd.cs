/*
 * Clears the eraser tutorial flag when a Player-tagged collider enters.
 */
using UnityEngine;

public class EraserHintEnd : MonoBehaviour 
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            PNL_HUD.EraserFtueActive = false;
        }
    }
}
