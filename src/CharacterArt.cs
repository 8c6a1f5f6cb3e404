/*
 * Holds one character's artwork for pooled reuse, caches its Animator and SkeletonRenderer on
 * first use, and on each spawn resets its layer and mesh sorting to defaults after the base spawn
 * logic.
 */
using Spine.Unity;
using UnityEngine;

public class CharacterArt : PooledObject
{
    public Sprite sprite;
    public Color eorBgColor;
    public Color eorTitleColor;
    public Color eorJackpotColor;
    public PooledObject winAnim;
    public string winAudioId;
    public Sprite eorSprite;
    public Sprite eorScratchieSprite;

    public Animator Anim
    {
        // Looked up on first access and cached; a destroyed Animator tests false, so it is looked
        // up again.
        get { return anim ? anim : anim = GetComponent<Animator>(); }
    }

    public SkeletonRenderer SkeleRenderer
    {
        get { return skeleRenderer != null ? skeleRenderer : skeleRenderer = GetComponent<SkeletonRenderer>(); }
    }
    
    private MeshRenderer meshRenderer;

    private Animator anim;

    private SkeletonRenderer skeleRenderer;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public override void OnSpawn(GameObject prefab)
    {
        base.OnSpawn(prefab);
        gameObject.layer = LayerMask.NameToLayer("Default");

        // Uses the MeshRenderer cached in Awake, so this object must carry one.
        meshRenderer.sortingLayerName = "Default";
        meshRenderer.sortingOrder = 0;
    }
}
