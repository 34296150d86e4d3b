/*
 * A cutscene whose public EndCutScene method has an empty body.
 */
using UnityEngine;
using MyTween;
using MissionUI;


public class PreSceneMission_D_SZ_2 : AbstractCutscene
{
    public void EndCutScene()
    {

    }
}
