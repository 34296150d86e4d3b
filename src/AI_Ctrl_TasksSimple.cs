/*
 * Carries out the simple tasks. Death and a car push play a sound and set irresistibleForceActive,
 * and a car push also sets pushCar. InverseLine flips the walker's direction and then calls GoNext
 * so the NPC heads the other way. LostTheLine moves the NPC back near a lane.
 */
using UnityEngine;

public class AI_Ctrl_TasksSimple{

    private AI_Ctrl_TaskSimpleHandler handler;
    private WalkerController walker;

    public void InitTaskModule(AI_Ctrl_TaskSimpleHandler set)
    {
        handler = set;
        walker = handler.ctrl.lines;
    }

    public void Death()
    {
        handler.ctrl.npc_SoundController.SoundPlayDeath();
        handler.ctrl.irresistibleForceActive = true;
     }

    public void CarPushNPC()
    {
        handler.ctrl.npc_SoundController.SoundPlayHurt();
        handler.ctrl.irresistibleForceActive = true;
        handler.ctrl.pushCar = true;
        }

    public void InverseLine()
    {
        walker.Info.inverseDirection = !walker.Info.inverseDirection;
        walker.GoNext();

    }

    public void LostTheLine()
    {
        walker.MoveNearLane();
    }

        
    }
