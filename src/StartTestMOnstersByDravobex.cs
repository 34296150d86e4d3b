/*
 * On start, gives the player two weapons, puts one in hand, and configures the global city spawner
 * with the ForWalking settings and one iteration each of three zombie kinds before starting it.
 */
using UnityEngine;

public class StartTestMOnstersByDravobex : MonoBehaviour 
{
	void Start () 
    {
        CharacterHelper.GiveCharacterWeapon(Player.Info.Inventory, WeaponsKinds.M_2004, true);
        CharacterHelper.GiveCharacterWeapon(Player.Info.Inventory, WeaponsKinds.Stack_1798, true);
        PlayerHelper.TakeInHandsPlayerWeapon(WeaponsKinds.Stack_1798);

        // Counts are reset before the new ones are set, and spawning starts only after every
        // setting is in place.
        GlobalCitySpawner.Instance.ResetIterCount();
        GlobalCitySpawner.Instance.SetSettingsId("ForWalking");
        GlobalCitySpawner.Instance.SetIterCount("Zombie", 1);
        GlobalCitySpawner.Instance.SetIterCount("ZombieBig", 1);
        GlobalCitySpawner.Instance.SetIterCount("ZombieBarrel", 1);
        GlobalCitySpawner.Instance.StartSpawning();
    }
}
