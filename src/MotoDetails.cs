/*
 * Holds the seat, handlebar and grip transforms a motorcycle's riders attach to. It also installs
 * the motorcycle passenger handler, and on burning it kicks passengers off and crashes the bike.
 */
using UnityEngine;

public sealed class MotoDetails : GroundVehDetails
{
    [Header("Элементы для Мотоциклов")]
    public Transform SteerL;
    public Transform SteerR;
    public Transform SeatF;
    public Transform SeatR;
    public Transform IKPointRearL;
    public Transform IKPointRearR;
    public Transform IKPointLeg;
    public CategoryMoto MotoSubType = CategoryMoto.CHOPPER;

    protected override void Awake()
    {
        base.Awake();

        interfacePass = new MotoPassengers();

        thisVehInfo.LifeControlVehicle.Burning += KickAllPass;
    }

    void KickAllPass()
    {
        // Nothing happens while the player is aboard; otherwise all passengers are kicked and the
        // controller does a big crash.
        if (!thisVehInfo.DetailsVehicle.PlayerIsPassenger())
        {
            KickAllPassengers(false, false);
            GroundVehicle controller = GetComponent<GroundVehicle>();

            controller.linkToController.BigCrash();
        }
    }
}
