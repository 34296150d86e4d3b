using PrilaVan;
using UnityEngine;

/// <summary>
/// Говно скрипт для взрывающихся бочек на сцене в начале, для ачивки, ибо вызвать взрыв бочек изнутри триггерзоны не получится
/// (Триггерзоны на паузу встают потому что)
/// </summary>
public class ExplodableBarrel : MonoBehaviour
{
    private LifeControl lifeControl;
    [SerializeField]
    private float m_ExplosionDamage = 50f;

    IncomeDamageInfo damageInfo = new IncomeDamageInfo();
    void Awake()
    {
        lifeControl = GetComponent<LifeControl>();
        if(lifeControl != null)
        {
            lifeControl.BeforeDeath += Explode;
        }
    }

    void Explode(object sender, DeathArgs e)
    {
        // The barrel deals a fixed explosion damage, credited to whoever dealt the killing blow.
        damageInfo.InDmg = damageInfo.ReceivedDmg = m_ExplosionDamage;
        damageInfo.Source = gameObject;
        damageInfo.Owner = e.DeathInfo.Dmg.Owner;
        MonoSingleton<McEffectCtrl>.I.InitExlosion(transform, McEffectCtrl.ExplosionType.Barrel, damageInfo);

        // The barrel is hidden after exploding; the barrel check reads this inactive state.
        gameObject.SetActive(false);
    }

    [ContextMenu("explode")]
    void Explode()
    {
        if(lifeControl != null)
        {
            // Damage far above any health, so the barrel dies at once.
            lifeControl.SetDamage(9999999f);
        }
    }

    void OnEnable()
    {
        if(lifeControl != null)
        {
            // Health is restored whenever the barrel is enabled again.
            lifeControl.SetMaxHealth();
        }
    }
}
