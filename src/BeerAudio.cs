/*
 * Plays the keg-eruption sound each time this object is enabled.
 */
using UnityEngine;

public class BeerAudio : MonoBehaviour
{
    void OnEnable()
    {
        AudioController.Play("SFX_Obstacle_Keg_Erupt");
    }
}
