using UnityEngine;

public class GameSelectAnimToggler : MonoBehaviour
{
	void OnEnable()
	{
		// Waits with no timeout until the panel exists, since it may be created after this
		// enables.
		StartCoroutine(EdUtils.WaitForCondition(() => PNL_GameSelect.Inst, () =>
		{
			PNL_GameSelect.Inst.ToggleAnims(false);
		}, Mathf.Infinity));
	}

	void OnDisable()
	{
		if (PNL_GameSelect.Inst)
		{
			// Play building anims as long as we're not entering settings
			if (!PNL_Settings.Inst || !PNL_Settings.Inst.gameObject.activeSelf)
			{
				PNL_GameSelect.Inst.ToggleAnims(true);
			}
		}
	}
}
