using UnityEngine;

/// <summary>
/// Shows a gun's actions: the shot (sound, muzzle flash, ejected shell), the empty click and the
/// reload sound, each only where Settings allows it, and holds the gun in its owner's hand. The
/// aim point is the muzzle (the gun itself when none is set) until an owner sets another.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ViewGun : MonoBehaviour, IViewFireArm
{
    [SerializeField]
    protected Transform m_Muzzle;

    [SerializeField]
    protected AudioClip AC_Shot;
    [SerializeField]
    protected AudioClip AC_Empty;
    [SerializeField]
    protected AudioClip AC_Reload;

    [SerializeField]
    protected ParticleSystemObjs Fire = new ParticleSystemObjs();
    /// <summary>
    /// The ejected shell.
    /// </summary>
    [SerializeField]
    protected ParticleSystemObjs Bullet = new ParticleSystemObjs();

    protected AudioSource AS;

    protected ViewGunSettings settings = new ViewGunSettings() { Audio = true, Fire = true, Bullet = true };

    private ITransform m_AimPoint;

    /// <summary>
    /// Setting null goes back to the muzzle.
    /// </summary>
    public ITransform AimPoint
    {
        get
        {
            if (m_AimPoint == null)
                m_AimPoint = new AimPointTransform(m_Muzzle != null ? m_Muzzle : transform);
            return m_AimPoint;
        }
        set { m_AimPoint = value; }
    }

    public ViewGunSettings Settings
    {
        get { return settings; }
        set { settings = value; }
    }

    void Awake()
    {
        AS = GetComponent<AudioSource>();
        Fire.Init();
        Bullet.Init();
    }

    public void PlayShot()
    {
        if (settings.Audio)
            AS.PlayOneShot(AC_Shot);
        Fire.SetActive(settings.Fire);
        Bullet.SetActive(settings.Bullet);
    }

    public void PlayEmptyShot()
    {
        if (settings.Audio)
            AS.PlayOneShot(AC_Empty);
    }

    public void PlayReload()
    {
        if (settings.Audio)
            AS.PlayOneShot(AC_Reload);
    }

    public void FullStopView()
    {
        AS.Stop();
        Fire.SetActive(false);
        Bullet.SetActive(false);
    }

    /// <summary>
    /// Every mesh of the gun, inactive ones included, takes the skin; a null skin changes nothing.
    /// </summary>
    public void ChangeSkin(Material mat)
    {
        if (mat == null)
            return;
        var models = GetComponentsInChildren<MeshRenderer>(true);
        for (int i = models.Length - 1; i >= 0; i--)
        {
            models[i].material = mat;
        }
    }

    public void LinkToAnchor(Transform anchor)
    {
        transform.SetParent(anchor, false);
        transform.localPosition = TransUtil.V3Zero;
        transform.localRotation = TransUtil.RotZero;
    }
}
