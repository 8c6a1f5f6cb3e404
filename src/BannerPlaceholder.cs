/*
 * Keeps a static reference to the last instance woken, hides itself on wake, and sizes its rect
 * from screen height once it is first activated.
 */
using UnityEngine;

public class BannerPlaceholder : MonoBehaviour
{
    public static BannerPlaceholder Inst { get; private set; }
    public float screenHeight = 0.1f;
    private void Awake() {
        Inst = this;
        this.gameObject.SetActive(false);
    }

    void Start()
    {
        RectTransform t =  GetComponent<RectTransform>();
        float h = Screen.height * screenHeight;
        // Width is 6.4 times height, each plus one; a 1000 px screen at 0.1 gives 641 by 101.
        t.sizeDelta = new Vector2((h * 6.4f) +1, h + 1);
    }
}
