using System;
using UnityEngine;

/// <summary>
/// Plays a particle burst at the end of the health or armour bar each time the bar drops.
/// </summary>
public class InfoBarParticles : MonoBehaviour
{
    public enum BarType
    {
        Health,
        Armor,
    }

    [Serializable]
    private class BarEffect
    {
        public BarType Type;
        public ParticleSystem Effect;
    }

    [SerializeField]
    private BarEffect[] m_Effects = new BarEffect[0];

    /// <summary>
    /// The bar shown for a type, or null; set before Init.
    /// </summary>
    public Func<BarType, UIImageSliderSmooth> GetBar;

    /// <summary>
    /// Hooks each effect to its bar; effects without a bar or particle system are skipped.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < m_Effects.Length; i++)
        {
            var effect = m_Effects[i].Effect;
            var bar = GetBar(m_Effects[i].Type);
            if (effect == null || bar == null) continue;

            bar.Decrease += (b) =>
            {
                effect.transform.position = b.EdgePosition;
                effect.Play();
            };
        }
    }
}
