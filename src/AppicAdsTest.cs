using UnityEngine;
using UnityEngine.UI;

#if UNITY_IOS
#endif
/// <summary>
/// Example:Appic Ads Test.
/// </summary>
public class AppicAdsTest : MonoBehaviour
{
    [SerializeField] private NativeCrossPromo crossPromo;
    [SerializeField] private Button buttonShowNative;
    [SerializeField] private Button buttonHideNative;
	void Awake ()
    {
        NativeCrossPromo.InitNativeExpress("YGLQalAx");
        buttonShowNative.onClick.AddListener(OnButtonShowNativeClick);
        buttonHideNative.onClick.AddListener(OnButtonHideNativeClick);
    }

    private void OnButtonShowNativeClick()
    {
        crossPromo.ShowNativeExpress();
    }

    private void OnButtonHideNativeClick()
    {
        crossPromo.RecycleNativeExpress();
    }
}
