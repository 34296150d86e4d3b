using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Turns a bot's current waypoint task into behaviour: the bot heads for the task's target
    /// (its car's traffic AI drives there while it sits in one), and the task is checked with the
    /// bot's position.
    /// </summary>
    public static class WrapperWaipointToBehaviour
    {
        private static readonly DestinationData s_Destination = new DestinationData();

        public static void DoAction(CharacterInfo character, SimpleWaypoint task)
        {
            if (character == null || task == null)
                return;

            Transform target = task.Target();
            if (target != null)
            {
                if (character.GetCarControl != null && character.GetCarControl.CharInVehicle)
                {
                    TSTrafficAI carAI = character.GetCarControl.GetCurrentVehicle().GetComponent<TSTrafficAI>();
                    // As in BotCarMission: the target is set only when the car is not already
                    // heading somewhere, so it is not reset every check.
                    if (carAI != null &&
                        carAI.behaviorSelector != TSTrafficAI.AIMode.GoTarget &&
                        carAI.behaviorSelector != TSTrafficAI.AIMode.FollowPath)
                    {
                        carAI.NextTarget = target.position;
                        carAI.SetTarget(target);
                        carAI.behaviorSelector = TSTrafficAI.AIMode.GoTarget;
                    }
                }
                else if (character.AI != null)
                {
                    character.AI.SetTarget(target);
                }
            }

            task.Check(s_Destination.Set(character.TF.position));
        }
    }
}
