/*
 * Moves a pooled line effect's layers and sorting between UI and Default to match preview mode,
 * but only when that mode changed.
 */
using UnityEngine;

public class LineEffect : PooledObject
{
    [SerializeField, HideInInspector]
    private Renderer[] renderers;

    private bool isUi;


    private void OnValidate()
    {
        renderers = GetComponentsInChildren<Renderer>();
    }


    public virtual void Init()
    {
        // isUi starts false, so outside preview mode the first Init changes nothing.
        if (isUi != DrawingManager.InPreviewMode)
        {
            EdUtils.SetLayerRecursive(gameObject, LayerMask.NameToLayer(DrawingManager.InPreviewMode ? "UI" : "Default"));
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingLayerName = DrawingManager.InPreviewMode ? "UI" : "Default";
                renderers[i].sortingOrder = 20;
            }
            isUi = DrawingManager.InPreviewMode;
        }
    }
}
