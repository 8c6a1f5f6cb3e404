/*
 * Raises a static rotation event whenever Unity reports that this object's rect dimensions
 * changed, passing the orientation read at that moment. The event is static, so every subscriber
 * hears a change from any instance.
 */
using System;
using UnityEngine;

/// <summary>
/// A Monobehaviour listens the screen size change.
/// </summary>
public class ScreenOrientationChecker : MonoBehaviour
{
    public static event Action<ScreenOrientation> OnScreenRotated;

    void Awake()
    {
        Debug.Log("Awake");
    }
    void OnRectTransformDimensionsChange()
    {
        var orientation = GetScreenOrientation();
        Debug.Log("Current orientation: " + orientation);
        if (OnScreenRotated != null)
        {
            OnScreenRotated(orientation);
        }
    }

    //Get the screen orientation,.
    ScreenOrientation GetScreenOrientation()
    {
        // In the editor the orientation comes from screen shape instead, with a square screen
        // counting as portrait.
        if (Application.isEditor)
        {
            if (Screen.width <= Screen.height)
            {
                return ScreenOrientation.Portrait;
            }
            else
            {
                return ScreenOrientation.LandscapeLeft;
            }
        }

        return Screen.orientation;
    }
}
