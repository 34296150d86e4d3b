/*
 * Sets up a motorcycle: Kind supplies its ID and name, the motorcycle controller is linked, and a
 * hit strong enough makes it crash.
 */
using UnityEngine;

public sealed class MotoInfo : GroundVehicle
{
    [SerializeField]
    float DamageForCrash = 10;
    [System.NonSerialized]
    [HideInInspector]
    public RMCRealisticMotorcycleController Controller;

    public MotoKinds Kind;

    protected override void Awake()
    {
        base.Awake();

        ID.ID = (int)Kind;
        ID.Name = Kind.ToString();
        linkToController = Controller = GetComponent<RMCRealisticMotorcycleController>();
        LifeControl.TakenDamage += OnDmg;
    }

    void OnDmg(GameObject sender, DamageArgs args)
    {
        // Each hit is checked alone, so with the default 10 a hit of 12 crashes while two hits of
        // 6 do not.
        if (args.Dmg.InDmg >= DamageForCrash && !Details.BlockMotoFall)
        {
            Controller.BigCrash();
        }
    }
}
