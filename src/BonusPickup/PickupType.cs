/*
 * Bonus pickup kinds with fixed integer values, from Health 0 to Gem 3.
 */
namespace BonusPickup
{
    public enum PickupType
    {
        Health = 0,
        Armor = 1,
        Antipolice = 2,
        Gem = 3,
    }
}
