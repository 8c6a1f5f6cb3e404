/*
 * Pencil entry in the pencil-select scroll that shows the pencil's sprite, equipped icon and
 * locked icon. It shrinks as it moves away from world y=0. Tapping it snaps the panel's ScrollSnap
 * to this pencil.
 */
using UnityEngine;
using UnityEngine.UI;
using DWTD4;

public class UI_PencilButton : MonoBehaviour
{
	#region Properties and Member Variables
	public Image buttonImage;
    public Image bgImage;
    public GameObject highlighedObject;
    public GameObject equippedIcon;
    public GameObject lockedIcon;
	public Transform scalingTransform;

    [Header("Scaling")]
    public float minScale = 0.75f;
    public float minScaleDistance = 400;

    public Pencil pencil {get; private set;}
    private int pencilIndex;
    #endregion

    #region Public methods
	public void Init(int _pencilIndex)
    {
        pencil = Game.Inst.Pencils[_pencilIndex];
        pencilIndex = _pencilIndex;

        // Keeps the prefab's sprite when the pencil has no menu sprite.
        if(pencil.menuSprite)
        {
            buttonImage.sprite = pencil.menuSprite;
        }

        equippedIcon.SetActive(Game.Inst.CurrentPencilIndex == pencilIndex);
        lockedIcon.SetActive(!pencil.Unlocked);
    }

    private void Update()
    {
        // E.g. minScale 0.75, minScaleDistance 400 and y=200 give 0.875; Mathf.Lerp clamps, so
        // beyond 400 the scale stays 0.75.
        transform.localScale = Vector3.one * Mathf.Lerp(1, minScale, Mathf.Abs(transform.position.y)/minScaleDistance);
    }
	#endregion

	#region Button callbacks
	public void BtnSelectPencil()
	{
        PNL_PencilSelect.Inst.scroll.SnapToIndex(pencilIndex);
	}
	#endregion
}
