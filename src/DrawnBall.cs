/*
 * A pooled ball whose size is driven by Radius: setting it rescales the object and plays a sound,
 * while a non-positive or NaN radius removes it from DrawingManager's list and recycles it. Weight
 * maps to radius through area.
 */
using UnityEngine;
using UnityEngine.UI;


public class DrawnBall : PooledObject
{
	public Renderer	        renderer;
	public Rigidbody2D 	    rigidbody;
	public Collider2D	    collider;

	private float			            radius;

	public override void OnRecycle()
	{
        base.OnRecycle();

        radius              = 0;
        rigidbody.simulated = false;
	}

	public float Radius
	{
		get { return radius; }
		set
		{
			var prevRadius  = radius;

			radius          = value;

            if(radius <= 0 || float.IsNaN(radius)) 
            {
                DrawingManager.Inst.BallInstances.Remove(this);
                Pooling.Recycle(this);
            }
            else if(radius > 0)
			{
				transform.localScale	= Vector3.one * radius * 2;

                AudioController.Play("Line_Draw_Ball_Make");

                if(prevRadius > 0)
                {
                    // Keeps the bottom edge in place: shrinking from 0.5 to 0.3 moves the centre
                    // down 0.2.
                    transform.position  += Vector3.down * (prevRadius - radius);
                }
			}
		}
	}

	public float Weight
	{
		get { return Mathf.PI * Radius * Radius * DrawingManager.Inst.ballMassMultiplier; }
		set { Radius = Mathf.Sqrt(value / Mathf.PI / DrawingManager.Inst.ballMassMultiplier); }
	}
}
