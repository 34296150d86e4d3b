/// <summary>
/// Damage effect that packages its Damage, with Subject as source and Owner as owner, into an
/// IncomeDamageInfo and hands it to a damage receiver.
/// </summary>
public class DamageEffect : MyEffect
{
    public float Damage;
    public float WaitTime;
    public int TypeEffect;

    public IncomeDamageInfo GetInfo()
    {
        return new IncomeDamageInfo
        {
            InDmg = Damage, 
            ReceivedDmg = Damage,
            Source = Subject,
            Owner = Owner
        };
    }

    public void SetDamage(IDamageReceiver dr)
    {
        if (dr == null)
            return;

        // Receivers reporting CanDamage false get nothing; InDmg and ReceivedDmg both start at
        // Damage, the same as GetInfo builds.
        if (dr.CanDamage)
        {
            IncomeDamageInfo info;
            info = new IncomeDamageInfo();
            info.InDmg = Damage;
            info.ReceivedDmg = Damage;
            info.Source = Subject;
            info.Owner = Owner;
            dr.SetDamage(info);
        }
    }
}
