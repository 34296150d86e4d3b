/*
 * Collider trigger zone that acts on a player touching a bonus. On Enter it raises the static
 * PickUp event with a shared args object, then applies the effect for its type. When consumed it
 * returns its spawn slot to BonusSpawner and recycles its GameObject.
 */
using System;
using UnityEngine;

namespace BonusPickup
{
    [RequireComponent(typeof(Collider))]
    public class BonusPickup : TriggerZone
    {
        #region Fields

        /// <summary>
        /// Spawn point index assigned by BonusSpawner through Set and handed back to it in Remove,
        /// so the point becomes free again.
        /// </summary>
        int IDPos;

        [SerializeField]
        PickupType type;

        /// <summary>
        /// Starts with an empty handler, so PickUp can be raised without a null check.
        /// </summary>
        public static event EventHandler<BonusPickArgs> PickUp = delegate (object a, BonusPickArgs b) { };

        /// <summary>
        /// One args instance is reused for every pickup by this object.
        /// </summary>
        BonusPickArgs args = new BonusPickArgs();

        #endregion

        protected override void InitAwake()
        {
            base.InitAwake();
            Enter += OnEnter;
        }

        public void Set(int idPos)
        {
            IDPos = idPos;
        }

        void OnEnter()
        {
            args.Callback = false;
            args.Type = type;
            PickUp(this, args);

            switch (type)
            {
                case PickupType.Health:
                    DoHealth();
                    break;

                case PickupType.Armor:
                    DoArmor();
                    break;

                // Antipolice is consumed only if a PickUp handler set Callback to true during the
                // raise above; otherwise the pickup stays in the world.
                case PickupType.Antipolice:
                    DoAntipolice(args.Callback);
                    break;

                case PickupType.Gem:
                    DoGem();
                    break;
            }
            // Reset afterwards so a true value never carries into the next pickup.
            args.Callback = false;
        }

        void Remove()
        {
            BonusSpawner.I.ClearBonus(IDPos);
            gameObject.Recycle();
        }

        void DoHealth()
        {
            // At 50 or less the bar is refilled; above that the bonus becomes a stored kit, so 70
            // HP gives one aid kit and leaves health at 70.
            if (Player.Info.LifeControl.HealthPoints <= 50)
                Player.Info.LifeControl.SetMaxHealth();
            else
                PackagesControl.I.AddPackage(TypePackage.AidKit, 1);

            Remove();
        }

        void DoArmor()
        {
            if (Player.Info.LifeControl.ArmorPoints <= 50)
                Player.Info.LifeControl.SetMaxArmor();
            else
                PackagesControl.I.AddPackage(TypePackage.ArmorKit, 1);

            Remove();
        }

        void DoAntipolice(bool state)
        {
            if (state)
                Remove();
        }

        void DoGem()
        {
            Remove();
        }
    }
}
