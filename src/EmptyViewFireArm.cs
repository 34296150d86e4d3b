using UnityEngine;

/// <summary>
/// The view of a weapon that has none: it shows and plays nothing. Its aim point is the given
/// transform (the world origin without one), and it links that transform to the anchor.
/// </summary>
public class EmptyViewFireArm : IViewFireArm
{
    private readonly Transform m_TF;

    public EmptyViewFireArm() : this(null)
    {
    }

    public EmptyViewFireArm(Transform tf)
    {
        m_TF = tf;
        AimPoint = new AimPointTransform(tf);
        Settings = new ViewGunSettings();
    }

    public ITransform AimPoint { get; set; }

    public ViewGunSettings Settings { get; set; }

    public void PlayShot()
    {
    }

    public void PlayEmptyShot()
    {
    }

    public void PlayReload()
    {
    }

    public void FullStopView()
    {
    }

    public void ChangeSkin(Material mat)
    {
    }

    public void LinkToAnchor(Transform anchor)
    {
        if (m_TF == null)
            return;
        m_TF.SetParent(anchor, false);
        m_TF.localPosition = TransUtil.V3Zero;
        m_TF.localRotation = TransUtil.RotZero;
    }
}
