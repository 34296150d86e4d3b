/*
 * Pickup event data; PickUp handlers may set Callback.
 */
using System;

namespace BonusPickup
{
    public class BonusPickArgs : EventArgs
    {
        public PickupType Type;
        public bool Callback;
    }
}
