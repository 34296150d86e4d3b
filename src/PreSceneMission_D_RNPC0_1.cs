/*
 * Cutscene component with an EndCutScene method that does nothing.
 */
using UnityEngine;

public class PreSceneMission_D_RNPC0_1 : AbstractCutscene {

	public void EndCutScene()
	{
	}
}
