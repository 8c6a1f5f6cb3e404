/*
 * Asset created from the Appic Config menu, holding the app info string and ad slot ids.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AppicConfig",menuName = "Appic Config")]
public class AppicConfig : ScriptableObject
{
    public string appInfo;

    [Header("Advertisement Info")]
    public string splashId;
    public string[] interstitialIds;
    public string bannerId;
    public string nativeExpressId;
}
