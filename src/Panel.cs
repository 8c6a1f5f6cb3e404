using UnityEngine;

/// <summary>
/// Marks a screen's root object with the screen it is.
/// </summary>
public class Panel : MonoBehaviour
{
    public PanelID id;
}
