/*
 * Turns global game events into changes of the police rating held in the assigned
 * ControllerMiscPolice. Player kills and player hits on cops raise the crime rating by the int
 * value of an EventIncreasePoliceRating member. An Antipolice pickup lowers stars by two, and a
 * player respawn sets them to zero. Assigning Misc unsubscribes before the swap and resubscribes
 * only for a non-null controller.
 */
using UnityEngine;
using System;
using BonusPickup;

public class EventsHandlerPolice : MonoBehaviour
{
    private ControllerMiscPolice misc;

    public static EventsHandlerPolice I;

    /// <summary>
    /// Inspector switches for the kill and damage subscriptions; they are read only inside Active,
    /// so a change takes effect on the next Active(true).
    /// </summary>
    [Serializable]
    private class AddRating
    {
        public bool DeathCharacter = true;
        public bool Damage = true;
    }

    [SerializeField] private AddRating addRating;

    public ControllerMiscPolice Misc { get { return misc; } set { if (misc != null) Active(false); misc = value; if (value != null) Active(true); } }

    void OnDestroy()
    {
        Active(false);
    }

    void Awake()
    {
        // Unlike ControllerUIPolice, there is no duplicate check: the most recent Awake overwrites
        // I.
        I = this;
    }

    /// <summary>
    /// All four handlers are removed first, so repeated Active(true) calls never stack duplicate
    /// subscriptions, and Active(false) leaves none.
    /// </summary>
    public void Active(bool state)
    {
        UnitStaticEvents.Death -= new EventHandler<DamageArgs>(OnDeathCharacter);
        UnitStaticEvents.GlobalTakenDamage -= new EventHandler<DamageArgs>(OnTakeDamage);
        PlayerDeathController.PlayerRespawn -= new EventHandler<EventArgs>(OnRespawnPlayer);
        BonusPickup.BonusPickup.PickUp -= new EventHandler<BonusPickArgs>(OnBonusPickUp);

        if (state)
        {
            if (addRating.DeathCharacter)
                UnitStaticEvents.Death += new EventHandler<DamageArgs>(OnDeathCharacter);
            if (addRating.Damage)
                UnitStaticEvents.GlobalTakenDamage += new EventHandler<DamageArgs>(OnTakeDamage);
            PlayerDeathController.PlayerRespawn += new EventHandler<EventArgs>(OnRespawnPlayer);
            BonusPickup.BonusPickup.PickUp += new EventHandler<BonusPickArgs>(OnBonusPickUp);
        }
    }

    void OnUseBonus(object sender, BonusPickArgs args)
    {
        if (misc.Stars > 0)
        {
            misc.Stars -= 2;
            args.Callback = true;
        }
    }

    void OnBonusPickUp(object sender, BonusPickArgs args)
    {
        if (args.Type == PickupType.Antipolice && misc.Stars > 0)
        {
             // Callback set to true tells the pickup sender that the bonus was consumed; with zero
             // stars it stays untouched.
             misc.Stars -= 2;
            args.Callback = true;
        }
    }

    void ZeroStars()
    {
        misc.Stars=0;
    }

    void OnRespawnPlayer(object sender, EventArgs args)
    {
        ZeroStars();
    }

    void OnSprayVehicle(object sender, EventArgs args)
    {
        ZeroStars();
    }

    bool CheckTarget(IOwner owner)
    {
        // Compares the damage owner's GameObject with the player's, so only damage dealt by the
        // player counts.
        return owner != null && Player.Info.GO == owner.GameObj;
    }

    bool CheckIsCop(GameObject go)
    {
        NPC_HumanAI_Townspeople npc=go.GetComponent<NPC_HumanAI_Townspeople>();
        return npc != null && npc.IsCop;
    }

    /// <summary>
    /// The sender is the unit that died; a cop victim adds the CopKill value and any other victim
    /// adds SimpleKill.
    /// </summary>
    void OnDeathCharacter(object sender, DamageArgs args)
    {
        if (sender == null)
            return;

        if (CheckTarget(args.Dmg.Owner))
        {
            var type = EventIncreasePoliceRating.None;
            if (CheckIsCop((sender as MonoBehaviour).gameObject))
            {
                type = EventIncreasePoliceRating.CopKill;
            }
            else {
                type = EventIncreasePoliceRating.SimpleKill;
            }
            misc.AddCrimeRating((int)type);
        }
    }

    void OnTakeDamage(object sender, DamageArgs args)
    {
        if (sender == null)
            return;

        if (CheckTarget(args.Dmg.Owner))
        {
            var type = EventIncreasePoliceRating.None;
            if ((sender as MonoBehaviour) == null)
                return;
            if (CheckIsCop((sender as MonoBehaviour).gameObject))
            {

                // Only hits on cops use CopFire; hits on anyone else still call AddCrimeRating,
                // but with the None value.
                type = EventIncreasePoliceRating.CopFire;
            }
            misc.AddCrimeRating((int)type);
        }
    }
}
