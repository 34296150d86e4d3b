/// <summary>
/// Plays the hurt sound on each TakenDamage and the death sound on EmptyDeath from the character's
/// LifeControl. It subscribes in onEnable and unsubscribes in onDisable; Init sets a male gender
/// with Voice2.
/// </summary>
public class PlayerSoundController : NPC_HumanSoundController
{
    protected override void onDisable()
    {
        base.onDisable();
        character.LifeControl.TakenDamage -= TakeDMG;
        character.LifeControl.EmptyDeath -= OnDeath;
    }

    protected override void onEnable()
    {
        base.onEnable();
        character.LifeControl.TakenDamage += TakeDMG;
        character.LifeControl.EmptyDeath += OnDeath;
    }

    protected override void Init()
    {
        gender = NPC_AI_MGender.Male;
        voice = NPC_AI_MVoiceSelector.Voice2;
    }

    private void TakeDMG(object sender, DamageArgs args)
    {
        SoundPlayHurt();
    }

    private void OnDeath()
    {
        SoundPlayDeath();
    }
}
