using UnityEngine;
#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class iOSReviewRequest : MonoBehaviour {
	public static void Request()
	{
		#if (UNITY_IOS && !UNITY_EDITOR)
		Device.RequestStoreReview();
		#endif
	}
}
