/*
 * Keeps the spawned character turned toward the player object on the horizontal plane, every frame
 * and with no end condition. Start caches the body and controller from the spawner's object and
 * takes the player transform once from Player.CurrentObjectPlayerControl. Update then turns by at
 * most turnSpeed times the frame step, playing the walk animation while turning and stopping it
 * once aligned.
 */
using UnityEngine;
using PrilaVan;

public class GrandmaBrainForMission_2_4_OneMore : MonoBehaviour {

    [SerializeField]
    private IObjectForWaypoint grandmaSpawner;

    private GrandmaController grandmaController;
    private Transform grandmaTR;
    private LifeControl curLifeControl;

    /// <summary>
    /// Read once in Start; while it is null, Update does nothing.
    /// </summary>
    public Transform curTrgtForTurnAllTime;


    #region MOVE_SETTINGS:

    [SerializeField]
    private float turnSpeed = 90f;

    private bool grandmaAnimWalk, grandmaAnimStairs;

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

        curTrgtForTurnAllTime = Player.CurrentObjectPlayerControl;
    }

    #region CHEACK_DESTINATION:

    /// <summary>
    /// Height is ignored, so a player above or below does not tilt the body; angleToDir is
    /// unsigned, from 0 to 180 degrees.
    /// </summary>
    private void CheckDestinationForTurnOnly(Transform target, out Vector3 dir, out float angleToDir) {
        Vector3 targetDir = new Vector3(target.position.x - grandmaTR.position.x, 0, target.position.z - grandmaTR.position.z);

        dir = targetDir.normalized;

        angleToDir = Vector2.Angle(new Vector2(grandmaTR.forward.x, grandmaTR.forward.z), new Vector2(dir.x, dir.z));
    }

    #endregion

    private void Update() {
        if (curTrgtForTurnAllTime) {
            Vector3 dir;
            float angleToDir;

            CheckDestinationForTurnOnly(curTrgtForTurnAllTime, out dir, out angleToDir);

            // Once within one frame's turn it snaps onto dir and stops the walk animation, and it
            // starts turning again as soon as the player moves off that line.
            if (turnSpeed * TimeManager.TimeDeltaTime < angleToDir) {
                grandmaTR.Rotate(Vector3.Cross(grandmaTR.forward, dir).normalized * turnSpeed * TimeManager.TimeDeltaTime);
                if (!grandmaAnimWalk && grandmaController) {
                    grandmaController.Walk();
                    grandmaAnimWalk = true;
                }
            } else {
                grandmaTR.rotation = Quaternion.LookRotation(dir);
                if (grandmaAnimWalk && grandmaController) {
                    grandmaController.StopWalk();
                    grandmaAnimWalk = false;
                }
            }
        }
    }
}
