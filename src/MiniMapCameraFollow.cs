/*
 * Each frame, places a minimap camera above the player at its starting height, turned to the
 * free-look camera's yaw and pitched straight down.
 */
using UnityEngine;

public class MiniMapCameraFollow : MonoBehaviour {
    private Transform thisTrans;

    private float height;    

    private Vector3 tmpV3;

    private void Awake() {        
        thisTrans = transform;
        height = thisTrans.position.y;
    }

    private void LateUpdate() {
        // With no controlled object, the player info position is used instead. If that is null
        // too, the previous position stays.
        if (Player.CurrentObjectPlayerControl == null)
        {            
            if (Player.Info != null)
            {
                tmpV3 = Player.Info.TF.position;
            }
        }
        else        
            tmpV3 = Player.CurrentObjectPlayerControl.position;

        tmpV3.y = height;
        thisTrans.position = tmpV3;

        tmpV3 = FreeLookCam.I.CameraRotation.eulerAngles;
        tmpV3.x = 90f;
        tmpV3.z = 0;
        thisTrans.rotation = Quaternion.Euler(tmpV3);
    }

}
