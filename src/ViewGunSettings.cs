/// <summary>
/// Which parts of a shot a gun view shows: the sound, the muzzle flash and the ejected shell.
/// </summary>
public class ViewGunSettings
{
    public bool Audio;
    public bool Fire;
    public bool Bullet;
}
