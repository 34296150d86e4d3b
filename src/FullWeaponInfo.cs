using System;

public class FullWeaponInfo : IdentifierClass {
    public WeaponInfo Info;
    public Func<IState> CombatControlCreator = null;

	public FullWeaponInfo(WeaponInfo info) {
        Info = info;
        Clone(info);
	}

    /// <summary>
    /// Создает объект боевого состояния в зависимости от типа оружия.
    /// </summary>
    public IState GetCombatControl {
        // Creates a new combat state on every read; null when no creator is set.
        get { return CombatControlCreator == null ? null : CombatControlCreator(); }
    }
}
