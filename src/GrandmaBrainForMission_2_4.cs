/*
 * Runs a fixed one-way route for the spawned character: walk to a stairs point, climb to a grab
 * point, move down to another point, then turn to face a final direction. Each of the three Update
 * blocks serves one kind of move, driven by curTrgtForGoTo, curTrgtForLift or curTrgtForTurn, and
 * on arrival it clears its target and raises OnEndOfMove. The SetGo methods form a chain on that
 * event: each unsubscribes itself, subscribes the next step and sets the next target, so the steps
 * run in order from SetGoTo in Start.
 */
using UnityEngine;
using PrilaVan;

public class GrandmaBrainForMission_2_4 : MonoBehaviour {

    [SerializeField]
    private IObjectForWaypoint grandmaSpawner;

    private GrandmaController grandmaController;
    private Transform grandmaTR;
    private LifeControl curLifeControl;

    [SerializeField]
    private Transform gotoStairsTrgtTR, grabStairsTrgtTR, moveDownTrgtTR, turnToCamTrgtTR;

    [Space]
    public Transform curTrgtForGoTo;
    public Transform curTrgtForLift, curTrgtForTurn;


    #region MOVE_SETTINGS:

    [SerializeField]
    private float turnSpeed = 90f;
    [SerializeField]
    private float moveSpeed = 1f;

    /// <summary>
    /// Flags mirror the controller's walk and stairs bools so each is sent once per change.
    /// </summary>
    private bool grandmaAnimWalk, grandmaAnimStairs;

    /// <summary>
    /// Raised after any of the three moves completes; the SetGo chain uses it to start the next
    /// step, and outside code can subscribe as well.
    /// </summary>
    public System.Action OnEndOfMove;

    #endregion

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

        SetGoTo();
    }

    #region CHEACK_DESTINATION:

    /// <summary>
    /// Ignores height and gives the horizontal distance and direction, plus the unsigned angles
    /// from facing to the target direction and to the target's own forward.
    /// </summary>
    private void CheckDestination2d(Transform target, out Vector3 dir, out float dist, out float angleToDir, out float angleToDirForw) {
        Vector3 targetDir = new Vector3(target.position.x - grandmaTR.position.x, 0, target.position.z - grandmaTR.position.z);

        dir = targetDir.normalized;
        dist = targetDir.magnitude;

        angleToDir = Vector2.Angle(new Vector2(grandmaTR.forward.x, grandmaTR.forward.z), new Vector2(dir.x, dir.z));
        angleToDirForw = Vector2.Angle(new Vector2(grandmaTR.forward.x, grandmaTR.forward.z), new Vector2(target.forward.x, target.forward.z));
    }

    /// <summary>
    /// Keeps the height difference, so dir and dist move the body up or down along a slope, while
    /// the facing angle is still measured on XZ.
    /// </summary>
    private void CheckDestination3d(Transform target, out Vector3 dir, out float dist, out float angleToDirForw) {
        Vector3 targetDir = target.position - grandmaTR.position;

        dir = targetDir.normalized;
        dist = targetDir.magnitude;

        angleToDirForw = Vector2.Angle(new Vector2(grandmaTR.forward.x, grandmaTR.forward.z), new Vector2(target.forward.x, target.forward.z));
    }

    #endregion

    /// <summary>
    /// The blocks run in the order walk, lift, turn; a finishing walk sets curTrgtForLift through
    /// OnEndOfMove, so the lift block already runs in the same frame.
    /// </summary>
    private void Update() {
        if (curTrgtForGoTo) {
            Vector3 dir;
            float dist, angleToDir, angleToDirForw;

            CheckDestination2d(curTrgtForGoTo, out dir, out dist, out angleToDir, out angleToDirForw);

            if (turnSpeed * TimeManager.TimeDeltaTime < angleToDir) {
                grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, dir).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                if (!grandmaAnimWalk && grandmaController) {
                    grandmaController.Walk();
                    grandmaAnimWalk = true;
                }
            } else {
                grandmaTR.rotation = Quaternion.LookRotation(dir);
            }

            // Walks only once within 10 degrees of dir; on the final step it snaps to the point,
            // including its height.
            if (angleToDir < 10f) {
                if (moveSpeed * TimeManager.TimeDeltaTime < dist) {
                    grandmaTR.position += dir * moveSpeed * TimeManager.TimeDeltaTime;
                    if (!grandmaAnimWalk && grandmaController) {
                        grandmaController.Walk();
                        grandmaAnimWalk = true;
                    }
                } else {
                    grandmaTR.position = curTrgtForGoTo.position;
                    curTrgtForGoTo = null;
                    if (grandmaAnimWalk && grandmaController) {
                        grandmaController.StopWalk();
                        grandmaAnimWalk = false;
                    }

                    // Delegates are immutable, so a handler added during this call, as SetGoGrab
                    // adds SetGoDown, does not run until the next raise.
                    if (OnEndOfMove != null) {
                        OnEndOfMove();
                    }
                }
            }
        }

        if (curTrgtForLift) {
            Vector3 dir;
            float dist, angleToDirForw;

            CheckDestination3d(curTrgtForLift, out dir, out dist, out angleToDirForw);

            // Climbing turns to match the target's forward rather than the travel direction, and
            // it moves along dir whatever the angle.
            if (turnSpeed * TimeManager.TimeDeltaTime < angleToDirForw) {
                grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, curTrgtForLift.forward).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                if (!grandmaAnimStairs && grandmaController) {
                    grandmaController.BeginStairs();
                    grandmaAnimStairs = true;
                }
            } else {
                grandmaTR.rotation = Quaternion.LookRotation(curTrgtForLift.forward);
            }

            if (moveSpeed * TimeManager.TimeDeltaTime < dist) {
                grandmaTR.position += dir * moveSpeed * TimeManager.TimeDeltaTime;
                if (!grandmaAnimStairs && grandmaController) {
                    grandmaController.BeginStairs();
                    grandmaAnimStairs = true;
                }
            } else {
                // The EndStairs call here is followed at once by SetGoDown, which turns the stairs
                // bool back on for the descent, so the bool stays off only after the last lift.
                grandmaTR.position = curTrgtForLift.position;
                curTrgtForLift = null;
                if (grandmaAnimStairs && grandmaController) {
                    grandmaController.EndStairs();
                    grandmaAnimStairs = false;
                }

                if (OnEndOfMove != null) {
                    OnEndOfMove();
                }
            }
        }

        if (curTrgtForTurn) {
            Vector3 dir;
            float dist, angleToDirForw;

            CheckDestination3d(curTrgtForTurn, out dir, out dist, out angleToDirForw);

            // Turn only: position is left alone and the facing is matched to the target's forward,
            // with the walk animation playing during the turn.
            if (turnSpeed * TimeManager.TimeDeltaTime < angleToDirForw) {
                grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, curTrgtForTurn.forward).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                if (!grandmaAnimWalk && grandmaController) {
                    grandmaController.Walk();
                    grandmaAnimWalk = true;
                }
            } else {
                grandmaTR.rotation = Quaternion.LookRotation(curTrgtForTurn.forward);
                curTrgtForTurn = null;
                if (grandmaAnimWalk && grandmaController) {
                    grandmaController.StopWalk();
                    grandmaAnimWalk = false;
                }

                if (OnEndOfMove != null) {
                    OnEndOfMove();
                }
            }
        }
    }

    #region SET_STRATEGY:

    /// <summary>
    /// First step of the chain, called from Start.
    /// </summary>
    private void SetGoTo() {
        OnEndOfMove += SetGoGrab;

        curTrgtForGoTo = gotoStairsTrgtTR;
    }

    private void SetGoGrab() {
        OnEndOfMove -= SetGoGrab;

        OnEndOfMove += SetGoDown;

        curTrgtForLift = grabStairsTrgtTR;
    }

    /// <summary>
    /// The lift that just ended cleared the stairs flag, so it is set again here before the descent
    /// begins.
    /// </summary>
    private void SetGoDown() {
        if (!grandmaAnimStairs && grandmaController) {
            grandmaController.BeginStairs();
            grandmaAnimStairs = true;
        }

        OnEndOfMove -= SetGoDown;

        OnEndOfMove += SetGoTurn;

        curTrgtForLift = moveDownTrgtTR;
    }

    /// <summary>
    /// Last step: once this turn ends, OnEndOfMove has no chain handler left.
    /// </summary>
    private void SetGoTurn() {
        OnEndOfMove -= SetGoTurn;

        curTrgtForTurn = turnToCamTrgtTR;
    }

    #endregion
}
