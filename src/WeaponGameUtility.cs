/// <summary>
/// Formats ammo as loaded count, slash, reserve, with a dash for unlimited reserve, e.g. 12 and 30
/// give "12/30"; the colored form wraps the slash and reserve in a rich-text color tag.
/// </summary>
public class WeaponGameUtility
{
    public static string GetViewAmmo(AmmoInfo ammo)
    {
        string equation = ammo.CurCountAmmoInCage + "/";
        equation += ammo.UnlimitAmmo ? "-" : ammo.CountAmmo.ToString();
        return equation;
    }

    public static string GetViewAmmoWithColor(AmmoInfo ammo)
    {
        string equation = ammo.UnlimitAmmo ? "-" : ammo.CountAmmo.ToString();
        return ammo.CurCountAmmoInCage.ToString() + "<color=#ffffff90>/" + equation + "</color>";
    }
}
