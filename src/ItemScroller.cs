/*
 * Scrolls a horizontal row of UI items left without end by moving its first child to the back.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemScroller : MonoBehaviour
{
	public HorizontalLayoutGroup layoutGroup;
	public float speed;
	public float scrollDepth;

	RectTransform rt;

	// Use this for initialization
	void Start ()
	{
		rt = layoutGroup.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		rt.anchoredPosition += Vector2.left * speed * Time.deltaTime;

		// After the row moves scrollDepth left, the first child goes last and the row shifts back
		// right.
		if (rt.anchoredPosition.x < -scrollDepth)
		{
			rt.GetChild(0).SetAsLastSibling();
			rt.anchoredPosition += Vector2.right * scrollDepth;
		}
	}
}
