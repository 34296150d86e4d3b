/*
 * Drives a spawned character through a loop: walk to a pick-up point, pick up, walk to a throw
 * point, then throw at the newest live zombie. Start caches the body, controller, life and shooter
 * components from the object the spawner returns, and subscribes AddZombie so that spawned zombies
 * fill zombiesLifesList. Each Update refreshes the zombie target, measures flat distance and
 * angles with CheckDestination, then advances the curGrandmaStatus state machine. Finishing an
 * action clears moveTargetTR, and a DoAction coroutine sets the other point after pickUpTime or
 * throwTime, so the two points alternate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrilaVan;
using ZombieSpawner;

public class GrandmaBrainForMission_2_3 : MonoBehaviour {

    [SerializeField]
    private IObjectForWaypoint grandmaSpawner;
    private IShootAttack grandmaShooter;

    private GrandmaController grandmaController;
    private Transform grandmaTR;
    private LifeControl curLifeControl;

    [SerializeField]
    private ZombieMainSpawner zombieMainSpawner;
    /// <summary>
    /// Zombies reported by the spawner event, in spawn order; entries that die or are destroyed are
    /// removed only when GetZombieTarget scans past them.
    /// </summary>
    private List<LifeControl> zombiesLifesList = new List<LifeControl>();
    /// <summary>
    /// Current zombie to face and throw at; Update replaces it whenever it is null or no longer
    /// Lived, and a blocked throw swaps it through GetAnotherZombieTarget.
    /// </summary>
    private LifeControl zombieTargetLC;

    public Transform pickUpPoint, throwPoint;

    /// <summary>
    /// Point being walked to, either pickUpPoint or throwPoint; it is null while a DoAction delay
    /// runs, which keeps Update in its idle branch.
    /// </summary>
    public Transform moveTargetTR;

    #region MOVE_SETTINGS:

    [SerializeField]
    private float turnSpeed = 90f;
    [SerializeField]
    private float moveSpeed = 1f;

    [SerializeField]
    private float pickUpTime = 1.5f;
    [SerializeField]
    private float throwTime = 1.5f;

    /// <summary>
    /// Flat distance at or below which GoToTarget hands over to GoToAndTurnOnTarget, which creeps
    /// the last bit while turning instead of first facing the point.
    /// </summary>
    [SerializeField]
    private float minDist = 0.1f;

    /// <summary>
    /// GoToTarget turns toward the point and walks once within 10 degrees; TurnOnTarget turns in
    /// place; GoToAndTurnOnTarget does both at once for short distances; Action plays the pick-up
    /// or throw.
    /// </summary>
    [SerializeField]
    private GrandmaStatus curGrandmaStatus = GrandmaStatus.GoToTarget;
    private enum GrandmaStatus {
        GoToTarget,
        TurnOnTarget,
        GoToAndTurnOnTarget,
        Action
    }


    /// <summary>
    /// Mirrors the controller's walk bool so Walk and StopWalk are sent once per change instead of
    /// every frame.
    /// </summary>
    private bool grandmaAnimWalk;

    #endregion

    /// <summary>
    /// Each reference is taken from the object returned by grandmaSpawner.Get(), not from this
    /// component's own object; a field already set is left as it is.
    /// </summary>
    private void Start() {
        if (!grandmaSpawner) {
            grandmaSpawner = GetComponent<IObjectForWaypoint>();
        }

        if (!grandmaController && grandmaSpawner != null) {
            grandmaController = grandmaSpawner.Get().GetComponent<GrandmaController>();
        }

        if (!curLifeControl && grandmaSpawner != null) {
            curLifeControl = grandmaSpawner.Get().GetComponent<LifeControl>();
        }

        if (!grandmaTR && grandmaSpawner != null) {
            grandmaTR = grandmaSpawner.Get().transform;
        }

        if (grandmaShooter == null && grandmaSpawner != null) {
            grandmaShooter = grandmaSpawner.Get().GetComponent<IShootAttack>();
        }

        // AddZombie is subscribed only when a spawner is assigned; without one the list stays
        // empty, GetZombieTarget returns null and Update never moves the character.
        if (zombieMainSpawner != null) {
            zombieMainSpawner.THISISSPAAAAAAAAWN += AddZombie;
        }

        CapsuleCollider cc = GetComponent<CapsuleCollider>();
        if (cc) {
            cc.enabled = false;
        }
    }

    /// <summary>
    /// Objects without a LifeControl are ignored; the same object reported twice would be listed
    /// twice.
    /// </summary>
    private void AddZombie(GameObject zombieGO) {
        LifeControl newLC = zombieGO.GetComponent<LifeControl>();
        if (newLC != null) {
            zombiesLifesList.Add(newLC);
        }
    }

    #region CONTEXT_COMMANDS:

    [ContextMenu("Бери")]
    public void GoToPickUp() {
        moveTargetTR = pickUpPoint;
    }

    [ContextMenu("Бросай")]
    public void GoToThrow() {
        moveTargetTR = throwPoint;
    }

    #endregion

    #region CHEACK_DESTINATION:

    /// <summary>
    /// All measurements are flattened onto the XZ plane, so height differences neither shorten the
    /// approach nor tilt the turn. angleToDir is the unsigned angle, 0 to 180 degrees, between
    /// facing and the way to the target; angleToDirForw compares facing with the target's own
    /// forward; angleToZombie and dirToZombie describe the zombie the same way. Example: a target 3
    /// to the right and 4 ahead gives dist 5 and dir (0.6, 0, 0.8).
    /// </summary>
    private void CheckDestination(Transform grandma, Transform target, Transform zombie, out Vector3 dir, out float dist, out float angleToDir, out float angleToDirForw, out float angleToZombie, out Vector3 dirToZombie) {
        Vector3 targetDir = new Vector3(target.position.x - grandma.position.x, 0, target.position.z - grandma.position.z);

        dir = targetDir.normalized;
        dist = targetDir.magnitude;

        angleToDir = Vector2.Angle(new Vector2(grandma.forward.x, grandma.forward.z), new Vector2(dir.x, dir.z));
        angleToDirForw = Vector2.Angle(new Vector2(grandma.forward.x, grandma.forward.z), new Vector2(target.forward.x, target.forward.z));
        dirToZombie = new Vector3(zombie.position.x - grandma.position.x, 0, zombie.position.z - grandma.position.z).normalized;
        angleToZombie = Vector2.Angle(new Vector2(grandma.forward.x, grandma.forward.z).normalized, new Vector2(zombie.position.x - grandma.position.x, zombie.position.z - grandma.position.z).normalized);
    }

    #endregion

    private void Update() {
        // The target is re-picked while it is missing or dead, so a killed zombie is replaced
        // before any movement this frame.
        if (zombieTargetLC == null || !zombieTargetLC.Lived) {
            zombieTargetLC = GetZombieTarget();
        }

        // Movement needs both a destination and a live zombie; otherwise the else branch only
        // stops the walk animation.
        if (moveTargetTR && zombieTargetLC && zombieTargetLC.Lived) {
            Vector3 dir;
            float dist, angleToDir, angleToDirForw, angleToZombie;
            Vector3 dirToZombie;
            CheckDestination(grandmaTR, moveTargetTR, zombieTargetLC.transform, out dir, out dist, out angleToDir, out angleToDirForw, out angleToZombie, out dirToZombie);


            switch (curGrandmaStatus) {
                case GrandmaStatus.GoToTarget:
                    if (dist > minDist) {
                        // With turnSpeed 90 and a frame step of 0.02 the turn budget is 1.8
                        // degrees, so a 30 degree error rotates by 1.8 this frame and a 1 degree
                        // error snaps straight onto dir.
                        if (turnSpeed * TimeManager.TimeDeltaTime < angleToDir) {
                            // The normalized cross product of facing and dir points up when dir is
                            // to the right and down when it is to the left, so for an upright body
                            // the scaled vector is a yaw of exactly the frame's budget in the
                            // shorter direction.
                            grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, dir).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                            if (!grandmaAnimWalk && grandmaController) {
                                grandmaController.Walk();
                                grandmaAnimWalk = true;
                            }
                        } else {
                            grandmaTR.rotation = Quaternion.LookRotation(dir);
                        }

                        // Walking starts only once facing is within 10 degrees, so the character
                        // first turns nearly in place and then moves along dir.
                        if (angleToDir < 10f) {
                            // When less than one frame's step remains, it snaps onto the point,
                            // taking the point's height as well, and moves on to the turn phase.
                            if (moveSpeed * TimeManager.TimeDeltaTime < dist) {
                                grandmaTR.position += dir * moveSpeed * TimeManager.TimeDeltaTime;
                                if (!grandmaAnimWalk && grandmaController) {
                                    grandmaController.Walk();
                                    grandmaAnimWalk = true;
                                }
                            } else {
                                curGrandmaStatus = GrandmaStatus.TurnOnTarget;

                                grandmaTR.position = moveTargetTR.position;
                            }
                        }
                    } else {
                        // Already within minDist, so it skips the facing turn and goes to the
                        // combined creep-and-turn state.
                        curGrandmaStatus = GrandmaStatus.GoToAndTurnOnTarget;
                    }

                    break;
                case GrandmaStatus.TurnOnTarget:
                    // At the pick-up point the character lines up with the point's own forward; at
                    // any other point it faces the zombie instead.
                    if (turnSpeed * TimeManager.TimeDeltaTime < (moveTargetTR == pickUpPoint ? angleToDirForw : angleToZombie)) {
                        grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, (moveTargetTR == pickUpPoint ? moveTargetTR.forward : dirToZombie)).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                        if (!grandmaAnimWalk && grandmaController) {
                            grandmaController.Walk();
                            grandmaAnimWalk = true;
                        }
                    } else {
                        // Once within one frame's turn it snaps to the exact facing, and the
                        // action runs on the next frame.
                        curGrandmaStatus = GrandmaStatus.Action;

                        grandmaTR.rotation = Quaternion.LookRotation((moveTargetTR == pickUpPoint ? moveTargetTR.forward : dirToZombie));
                    }

                    break;
                case GrandmaStatus.GoToAndTurnOnTarget:
                    // It stays here only while within minDist; if the destination changes, for
                    // example through GoToThrow, it falls back to GoToTarget.
                    if (dist <= minDist) {
                        // Unlike GoToTarget it moves without waiting to face dir, so position and
                        // facing converge in the same frames.
                        if (moveSpeed * TimeManager.TimeDeltaTime < dist) {
                            grandmaTR.position += dir * moveSpeed * TimeManager.TimeDeltaTime;
                            if (!grandmaAnimWalk && grandmaController) {
                                grandmaController.Walk();
                                grandmaAnimWalk = true;
                            }
                        } else {
                            grandmaTR.position = moveTargetTR.position;
                        }

                        if (turnSpeed * TimeManager.TimeDeltaTime < (moveTargetTR == pickUpPoint ? angleToDirForw : angleToZombie)) {
                            grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, (moveTargetTR == pickUpPoint ? moveTargetTR.forward : dirToZombie)).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                            if (!grandmaAnimWalk && grandmaController) {
                                grandmaController.Walk();
                                grandmaAnimWalk = true;
                            }
                        } else {
                            curGrandmaStatus = GrandmaStatus.Action;

                            grandmaTR.rotation = Quaternion.LookRotation((moveTargetTR == pickUpPoint ? moveTargetTR.forward : dirToZombie));
                        }
                    } else {
                        curGrandmaStatus = GrandmaStatus.GoToTarget;
                    }

                    break;
                case GrandmaStatus.Action:
                    if (grandmaAnimWalk && grandmaController) {
                        grandmaController.StopWalk();
                        grandmaAnimWalk = false;
                    }

                    if (moveTargetTR == pickUpPoint) {
                        if (grandmaController) {
                            grandmaController.PickUp();
                        }

                        // Clearing the destination idles Update until DoAction calls GoToThrow
                        // after pickUpTime; the state is reset so the next walk starts in
                        // GoToTarget.
                        moveTargetTR = null;
                        StartCoroutine(DoAction(pickUpTime, GoToThrow));

                        grandmaShooter.PrepareAttack(0);
                        
                        curGrandmaStatus = GrandmaStatus.GoToTarget;
                    }

                    if (moveTargetTR == throwPoint) {
                        // A throw is tried only within 30 units of the zombie; farther away, or
                        // when the sphere cast hits nothing, the state stays Action and the check
                        // repeats next frame.
                        if ((zombieTargetLC.transform.position - grandmaTR.position).magnitude < 30f) {
                            grandmaTR.rotation = Quaternion.LookRotation(TransUtil.V3N_x0z(zombieTargetLC.transform.position - grandmaTR.position));

                            RaycastHit rh;
                            // A sphere of radius 0.25 is cast toward the zombie from the body's
                            // position raised by TransUtil.V3Up; the first collider hit must carry
                            // a LifeControl for the throw to go ahead, so anything else in the way
                            // counts as blocked.
                            if (Physics.SphereCast(grandmaTR.position + TransUtil.V3Up, 0.25f, (zombieTargetLC.transform.position - grandmaTR.position).normalized, out rh)) {
                                if (rh.transform.GetComponent<LifeControl>() != null) {
                                    if (grandmaController) {
                                        grandmaController.Throw();
                                    }

                                    moveTargetTR = null;
                                    StartCoroutine(DoAction(throwTime, GoToPickUp));

                                    grandmaShooter.ActionAttack(zombieTargetLC.transform, 0);
                                    
                                    curGrandmaStatus = GrandmaStatus.GoToTarget;
                                } else {
                                    // With the line blocked, another zombie is chosen and the
                                    // character turns to it before trying again.
                                    zombieTargetLC = GetAnotherZombieTarget(zombieTargetLC);
                                    curGrandmaStatus = GrandmaStatus.TurnOnTarget;
                                }
                            }
                        }
                    }

                    break;
            }
        } else if (grandmaAnimWalk && grandmaController) {
            grandmaController.StopWalk();
            grandmaAnimWalk = false;
        }
    }

    #region ZOMBIES:

    /// <summary>
    /// Working copy of candidates for GetAnotherZombieTarget; it persists between calls, so each
    /// rejected zombie stays removed until the copy runs empty and is refilled.
    /// </summary>
    private List<LifeControl> allTargets;
    /// <summary>
    /// Scans from the newest entry down, removing dead or destroyed zombies until it finds and
    /// returns a live one; earlier entries are not visited. Example: [A live, B dead, C destroyed]
    /// removes C and B and returns A; an empty or all-dead list ends empty and returns null.
    /// </summary>
    private LifeControl GetZombieTarget() {
        for (int i = zombiesLifesList.Count - 1; i >= 0; i--) {
            LifeControl tempLC = zombiesLifesList[i];

            if (tempLC == null || !tempLC.Lived) {
                zombiesLifesList.RemoveAt(i);
            } else {
                return zombiesLifesList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// A dead or missing wrongTarget falls back to GetZombieTarget. Otherwise wrongTarget is
    /// dropped from allTargets and the newest live remaining candidate is returned, with dead ones
    /// pruned on the way; null comes back when none are left, and Update then re-picks on the next
    /// frame. Zombies spawned after the copy was made join it only after it has been emptied and
    /// refilled.
    /// </summary>
    private LifeControl GetAnotherZombieTarget(LifeControl wrongTarget) {
        LifeControl returnLC = null;

        if (wrongTarget == null || !wrongTarget.Lived) {
            returnLC = GetZombieTarget();
        } else if (zombiesLifesList.Count > 0) {
            if (allTargets == null) {
                allTargets = new List<LifeControl>(zombiesLifesList);
            }
            else if (allTargets.Count == 0) {
                allTargets.AddRange(zombiesLifesList);
            }

            int index = allTargets.IndexOf(wrongTarget);
            if (index != -1) {
                allTargets.RemoveAt(index);
            }

            for (int i = allTargets.Count - 1; i >= 0; i--) {
                returnLC = allTargets[i];

                if (returnLC == null || !returnLC.Lived) {
                    returnLC = null;
                    allTargets.RemoveAt(i);
                } else {
                    break;
                }
            }
        }

        return returnLC;
    }

    #endregion

    #region ANIM_ACTION:

    /// <summary>
    /// WaitForSeconds uses Unity's scaled time, so the delay stretches when the time scale is
    /// lowered; a null action is skipped.
    /// </summary>
    IEnumerator DoAction(float delay, System.Action action) {
        yield return new WaitForSeconds(delay);

        if (action != null) {
            action();
        }
    }

    #endregion
}
