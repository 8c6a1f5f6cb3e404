/*
 * Colours every bar renderer at once, either with a given colour or with the colorPerEnvironment
 * entry indexed by the Environment value as an integer; Awake publishes the instance as Inst.
 */
using UnityEngine;
using DWTD4;

public class ViewportBars : MonoBehaviour
{
    public static ViewportBars Inst { get; private set; }

    public SpriteRenderer[] barRenderers;

    [Header("Environment Color Order: Metro, Outdoor, Construction, Medieval, Space")]
    public Color[] colorPerEnvironment;

    void Awake()
    {
        Inst = this;
    }

    public void UpdateBarColors(Environment environment)
	{
		for(int i = 0; i < barRenderers.Length; i++)
		{
            barRenderers[i].color = colorPerEnvironment[(int)environment];
		}
	}

	public void UpdateBarColors(Color color)
	{
		for(int i = 0; i < barRenderers.Length; i++)
		{
			barRenderers[i].color = color;
		}
	}
}
