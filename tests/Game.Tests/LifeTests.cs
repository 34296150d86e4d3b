/*
 * Checks LifeControl's damage rules through its public calls and the static UnitStaticEvents
 * hooks: a lethal hit routed through a character's IReceiver, armour absorbing damage before
 * health, IgnoreArmor, the Immortal and Invulnerable flags, a dead unit ignoring further hits, and
 * an ExplodableBarrel whose death damages nearby units. Each test builds its objects inside
 * EngineLoop.Build, then hooks counters or captures onto the static events, then asserts health,
 * armour, liveness and event counts. A unit starts at 100 health, and every asserted number
 * assumes that.
 */
using UnityEngine;
using Xunit;

public class LifeTests : GameTest
{
    [Fact]
    public void DamageThroughTheCharacterReceiverKillsAndRaisesDeath()
    {
        // Keeps the last Death event's sender and args so the asserts can check who raised it and
        // what damage it carried.
        object sender = null;
        DamageArgs death = null;
        UnitStaticEvents.Death += (s, a) => { sender = s; death = a; };
        CharacterInfo victim = BuildCharacter("Npc");
        CharacterInfo shooter = BuildCharacter("Shooter");
        EngineLoop.Step();

        // The path of EditorFuncTest.KillPlayer.
        victim.GetComponent<IReceiver>().EffectReceiver
            .SetEffect(new DamageEffect { Damage = 1000f }.Set(shooter.gameObject, shooter), null);

        // ReceivedDmg keeps the full 1000 although health stops at 0, so the death args report the
        // damage dealt, not the health lost.
        Assert.False(victim.LifeControl.Lived);
        Assert.Equal(0f, victim.LifeControl.CurrentHealth);
        Assert.Same(victim.LifeControl, sender);
        Assert.Equal(1000f, death.Dmg.ReceivedDmg);
        Assert.Same(shooter, death.Dmg.Owner);
        Assert.Same(shooter.gameObject, death.Dmg.Source);
    }

    [Fact]
    public void ArmourTakesDamageFirstAndAnImmortalUnitKeepsOneHealth()
    {
        LifeControl life = null;
        EngineLoop.Build(() =>
        {
            life = new GameObject("Unit").AddComponent<LifeControl>();
            SerializedFields.Set(life, "_armor", new FloatValue { Min = 0f, Max = 20f, Value = 20f });
        });
        int deaths = 0;
        UnitStaticEvents.Death += (s, a) => deaths++;

        // With 100 health and 20 armour, the armour takes the first 20 of the 30 and health takes
        // the other 10: 100 - 10 = 90, armour 0.
        life.SetDamage(30f);
        Assert.Equal(0f, life.ArmorPoints.Value);
        Assert.Equal(90f, life.CurrentHealth);

        life.SetArmor(10f);
        // IgnoreArmor sends all 5 past the refilled armour of 10, so health goes from 90 to 85 and
        // the armour stays 10.
        life.SetDamage(new IncomeDamageInfo { InDmg = 5f, ReceivedDmg = 5f, IgnoreArmor = true });
        Assert.Equal(10f, life.ArmorPoints.Value);
        Assert.Equal(85f, life.CurrentHealth);

        life.Immortal = true;
        // Immortal stops a lethal hit at 1 health, so the unit lives and the Death counter stays
        // 0.
        life.SetDamage(500f);
        Assert.Equal(1f, life.CurrentHealth);
        Assert.True(life.Lived);
        Assert.Equal(0, deaths);
    }

    [Fact]
    public void AnInvulnerableOrDeadUnitIgnoresDamage()
    {
        LifeControl life = null;
        EngineLoop.Build(() => life = new GameObject("Unit").AddComponent<LifeControl>());
        int taken = 0, deaths = 0;
        UnitStaticEvents.GlobalTakenDamage += (s, a) => taken++;
        UnitStaticEvents.Death += (s, a) => deaths++;

        life.Invulnerable = true;
        // While invulnerable, health stays 100 and GlobalTakenDamage is not raised, so the counter
        // stays 0.
        life.SetDamage(50f);
        Assert.Equal(100f, life.CurrentHealth);
        Assert.Equal(0, taken);

        life.Invulnerable = false;
        // 150 against 100 health kills the unit; the later 10 damage and the forced Kill meet a
        // dead unit and raise no event, hence one of each.
        life.SetDamage(150f);
        life.SetDamage(10f);
        life.Kill(null, true);
        Assert.False(life.Lived);
        Assert.Equal(1, taken);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void AKilledBarrelExplodesAndDamagesOnlyTheUnitsInItsRadiusOnce()
    {
        GameObject barrel = null;
        LifeControl near = null, far = null;
        EngineLoop.Build(() =>
        {
            new GameObject("Effects").AddComponent<McEffectCtrl>();
            barrel = new GameObject("Barrel");
            barrel.AddComponent<LifeControl>();
            barrel.AddComponent<BoxCollider>();
            barrel.AddComponent<ExplodableBarrel>();
            // The barrel is at the origin, Near 3 units away and Far 20; the asserts show the
            // blast reaches 3 but not 20.
            near = Unit("Near", new Vector3(3f, 0f, 0f));
            // A second collider of the same unit must not double the damage.
            var limb = new GameObject("Limb");
            limb.AddComponent<BoxCollider>();
            limb.transform.SetParent(near.transform, false);
            far = Unit("Far", new Vector3(20f, 0f, 0f));
        });
        EngineLoop.Step();

        // Killing the barrel sets off its explosion, which deactivates the barrel and takes 50
        // from Near only once, though Near has two colliders in range.
        barrel.GetComponent<LifeControl>().SetDamage(1000f);

        Assert.False(barrel.activeSelf);
        Assert.Equal(50f, near.CurrentHealth);
        Assert.Equal(100f, far.CurrentHealth);
    }

    /// <summary>
    /// Gives each unit a collider at pos and a LifeControl with the default 100 health that the
    /// asserts start from.
    /// </summary>
    private static LifeControl Unit(string name, Vector3 pos)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>();
        return go.AddComponent<LifeControl>();
    }

    /// <summary>
    /// The components in the order a character prefab holds them: CharacterInfo.Init looks up the
    /// effect receiver, whose Awake reads the character's LifeControl.
    /// </summary>
    private static CharacterInfo BuildCharacter(string name)
    {
        CharacterInfo info = null;
        EngineLoop.Build(() =>
        {
            var go = new GameObject(name);
            go.AddComponent<LifeControl>();
            info = go.AddComponent<CharacterInfo>();
            go.AddComponent<CharacterEffectReceiver>();
        });
        return info;
    }
}
