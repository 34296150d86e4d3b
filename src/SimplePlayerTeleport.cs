/*
 * Moves the player to a transform or a pose. Teleport casts a ray down from 4 units above the
 * target, ignoring the player's layer, and snaps onto any ground within 5 units. Unless withVeh is
 * true, it calls GetOutOfVehicle first. It then sets the player's position and rotation and points
 * the free-look camera along the new forward direction.
 */
using UnityEngine;

public class SimplePlayerTeleport : MonoBehaviour
{
    [SerializeField] private bool needStartTeleport;
    [SerializeField] private bool withoutVehicle;
    [SerializeField]private Transform tpDestination;
    
    private void Start()
    {
        if (needStartTeleport)
            Teleport(tpDestination, !withoutVehicle);
    }

    public void TeleportHere(bool withVeh = false)
    {
        Teleport(tpDestination, withVeh);
    }

    public static void Teleport(Transform where, bool withVeh = false)
    {
        if (where)
            Teleport(where.position, where.rotation, withVeh);
    }

    private const float m_CheckHeigh = 4f;

    public static void Teleport(Vector3 pos, Quaternion rot, bool withVeh = false)
    {
        RaycastHit hit;
        // Example: a target at y 10 casts from y 14 over 5 units, so a floor between y 14 and y 9
        // is hit.
        if (Physics.Raycast(pos + TransUtil.V3Up * m_CheckHeigh, -TransUtil.V3Up, out hit, m_CheckHeigh + 1f, ~(1 << Player.CurrentObjectPlayerControl.gameObject.layer)))
            pos = hit.point;

        if (!withVeh && Player.Info.GetCarControl != null)
            Player.Info.GetCarControl.GetOutOfVehicle(MotoVisualRemove.StayStill, true);

        if (Player.CurrentObjectPlayerControl != null)
        {
            Player.CurrentObjectPlayerControl.position = pos;

            Player.CurrentObjectPlayerControl.rotation = rot;
        }

        if (FreeLookCam.I != null) FreeLookCam.I.LookAt(rot * TransUtil.V3Forward);
    }
}
