/*
 * Boards and unboards motorcycle passengers. Boarding turns off the character's own player or AI
 * control and parents it to the front or rear seat. It also pins both hands by IK to the
 * handlebars or rear grips; leaving turns control back on and releases all IK.
 */
using UnityEngine;

public class MotoPassengers : IPassengersLand
{
    public void PassengersLand(CharacterInfo pass, VehicleInfo veh, int seatNumber)
    {
        GroundVehicle   controller = veh.GO.GetComponent<GroundVehicle>();
        MotoDetails     Details = controller.Details as MotoDetails;

        controller.linkToController.SetPassIn(true);

        if (pass.GO == Player.Info.GO)
        {
            pass.GetComponent<Player>().enabled = false;
        }
        else
        {
            pass.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            pass.AI.enabled = false;
        }

        // Seat 0 is the rider, who grips the steering; any other seat number uses the rear seat
        // and grips.
        if (seatNumber == 0)
        {
            pass.TF.SetParent(Details.SeatF);
            pass.IK.Local.rightHand.SetPosAndRot(Details.SteerR, true, 1f, 1f);
            pass.IK.Local.leftHand.SetPosAndRot(Details.SteerL, true, 1f, 1f);
        }
        else
        {
            pass.TF.SetParent(Details.SeatR);
            pass.IK.Local.rightHand.SetPosAndRot(Details.IKPointRearR, true, 1f, 1f);
            pass.IK.Local.leftHand.SetPosAndRot(Details.IKPointRearL, true, 1f, 1f);
        }

        // Forces one animator update even if the character is culled, so the seated pose is
        // applied before the rotation reset; the previous culling mode is then restored.
        AnimatorCullingMode mode = pass.Anim.cullingMode;

        pass.Anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        pass.Anim.Update(0);

        pass.TF.localRotation = TransUtil.RotZero;

        pass.Anim.cullingMode = mode;

        // Boarding clears any fall state left on the controller.
        if (controller.linkToController.GetFall())
            controller.linkToController.SetFall(false);
        
    }

    public void PassengersOut(CharacterInfo pass, VehicleInfo veh)
    {
        veh.GO.GetComponent<GroundVehicle>().linkToController.SetPassIn(false);

        pass.IK.Local.ActiveAll(false);

        if (pass.GO == Player.Info.GO)
        {
            pass.GetComponent<Player>().enabled = true;
        }
        else
        {
            pass.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            pass.AI.enabled = true;
        }
        pass.GO.SetActive(true);
    }

    public void LandNextFrame(Transform tr, Animator anim)
    {
        // Negates the hips bone's local position, e.g. hips at (0, 1, 0.1) put the transform at
        // (0, -1, -0.1).
        tr.localPosition = anim.GetBoneTransform(HumanBodyBones.Hips).localPosition * -1f;
    }
}
