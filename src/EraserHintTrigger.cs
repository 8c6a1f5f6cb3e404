/*
 * Shows the eraser tutorial when a Player-tagged body enters the trigger and hints are allowed:
 * after a delay it shows the prompt, pauses the game for the hint and passes itself to
 * PNL_HUD.Inst.StartEraserFtue. GetEraserPos gives points along the hint path. Init re-arms the
 * collider and hides the prompt each time the segment resets.
 */
using DWTD4;
using UnityEngine;

public class EraserHintTrigger : ResettableObject
{
    public GameObject   hintPrompt;
    public float        delay;
    public Vector2      hintOrigin;
    public Vector2      hintTarget;
    public Vector2[]    hintVerts;

    private Collider2D  collider;

	public override void Init(LevelSegment _segment)
	{
        if(!collider)
        {
            collider    = GetComponent<Collider2D>();
        }
        collider.enabled = true;

        if(hintPrompt)
        {
            hintPrompt.SetActive(false);
        }
	}

	private void OnTriggerEnter2D(Collider2D collision) 
    {
        if(Game.Inst.ShouldShowHint && collision.tag == "Player")
        {
            // The hint shows after the delay; the collider is switched off at once, so repeated
            // entries cannot queue more than one delayed hint.
            collider.enabled    = false;
            StartCoroutine(EdUtils.Delay(delay,
            delegate
            {
                if(hintPrompt)
                {
                    hintPrompt.SetActive(true);
                }

                Game.Inst.SetPausedForHint(true);

                PNL_HUD.Inst.StartEraserFtue(this);

                collider.enabled    = false;
            }));
        }
    }


    private void OnDrawGizmosSelected() 
    {
        Gizmos.color    = Color.magenta;
        Gizmos.DrawLine(hintOrigin, hintTarget);
    }

    /// <summary>
    /// Maps t to the point at that fraction of the path's total length, e.g. (0,0),(3,0),(3,4) at t
    /// 0.5 reaches 3.5 units, giving (3,0.5); without hintVerts it lerps from origin to target.
    /// </summary>
    internal Vector3 GetEraserPos(float t)
    {
        if(hintVerts != null && hintVerts.Length > 0)
        {
            float totalLength = 0;
            for(int i = 1; i < hintVerts.Length; i++)
            {
                totalLength += (hintVerts[i] - hintVerts[i-1]).magnitude;
            }

            float lengthMoved = t * totalLength;
            for(int i = 1; i < hintVerts.Length; i++)
            {
                var segmentLen = (hintVerts[i] - hintVerts[i-1]).magnitude;
                if(lengthMoved > segmentLen)
                {
                    lengthMoved -= segmentLen;
                }
                else
                {
                    return Vector3.MoveTowards(hintVerts[i-1], hintVerts[i], lengthMoved);
                }
            }
            return hintVerts.Last();
        }

        return Vector3.Lerp(hintOrigin, hintTarget, t);
    }
}
