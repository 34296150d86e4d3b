/*
 * A cutscene whose public EndCutScene method has an empty body.
 */
using UnityEngine;
using MyTween;
using MissionUI;


public class PreSceneMission_D_RNPC2_2 : AbstractCutscene
{
    public void EndCutScene()
    {

    }
}
