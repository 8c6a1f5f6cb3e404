/*
 * Draw-in level button that shows star fills, a lock overlay and, for unlocked levels, a live copy
 * of the level prefab scaled into objectHolder. Calling Init again destroys the previous copy and
 * queues one shared unused-asset unload for the next frame. BtnPlayLevel starts the level only
 * when it is unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DWTD4;

public class UI_DrawInButton : MonoBehaviour
{
    public RectTransform objectHolder;
    public GameObject[] starFills;
    public GameObject[] lockedStateObjects;

    private int levelIndex;

    private DrawInDefinition currentObject;

    /// <summary>
    /// Static, so a whole list of buttons re-initialised in one frame shares one pending unload.
    /// </summary>
    static Coroutine clearingResources = null;

    public void Init(int _levelIndex)
    {
        if (currentObject)
        {
            Destroy(currentObject.gameObject);

             if(clearingResources == null)
            {
                clearingResources = StartCoroutine(ClearResources());
            }
        }

        levelIndex = _levelIndex;

        int starRating = DrawIn.Inst.GetStarRating(_levelIndex);
        for (int i = 0; i < starFills.Length; i++)
        {
            // E.g. a rating of 2 with three fills turns on the first two.
            starFills[i].SetActive(i < starRating);
        }

        for (int i = 0; i < lockedStateObjects.Length; i++)
        {
            lockedStateObjects[i].SetActive(!DrawIn.Inst.drawingPaths[_levelIndex].Unlocked);
        }


        if (DrawIn.Inst.drawingPaths[_levelIndex].Unlocked)
        {
            currentObject = Instantiate(Resources.Load<GameObject>(DrawIn.Inst.drawingPaths[levelIndex].path), objectHolder).GetComponent<DrawInDefinition>();

            Vector2 imageSize = currentObject.GetComponent<RectTransform>().sizeDelta;
            
            // Stretches the prefab to fill the holder on each axis, e.g. a 200x100 holder and a
            // 400x400 image give a scale of 0.5 by 0.25.
            currentObject.transform.localScale = new Vector3(objectHolder.sizeDelta.x / imageSize.x, objectHolder.sizeDelta.y / imageSize.y, 1);

            currentObject.Init();
            currentObject.SetRatingState(starRating, true);
        }
    }

    IEnumerator ClearResources()
    {
        yield return null;
        Resources.UnloadUnusedAssets();
        clearingResources = null;
    }

    public void BtnPlayLevel()
    {

       // A locked button does nothing when pressed.
       if(DrawIn.Inst.drawingPaths[levelIndex].Unlocked)
       {
            DrawIn.CurrentLevelIndex = levelIndex;
            PanelManager.Instance.SwitchToScreen(PanelID.DrawInSelect, PanelID.DrawIn);
            PanelManager.Instance.DisableScreen(PanelID.Nav);

            PNL_DrawIn.Inst.StartLevel();
            
            AudioController.Play("UI_LevelStart");
       }
        
    }
}
