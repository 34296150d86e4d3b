/// <summary>
/// Turns a weapon's stats into ratios of its category's MaxStats: damage, accuracy as 1 minus the
/// dispersion ratio, and magazine size (for example, 15 of 30 gives 0.5). StatsName must hold at
/// least three names; a zero maximum yields 0, or 1 for accuracy.
/// </summary>
public class WeaponData : TemplateData<FullWeaponInfo> {
	public static string[] StatsName;
	public WeaponData(int ID, FullWeaponInfo maxStats, FullWeaponInfo[] items) : base(ID, maxStats, items) { }

	public override Stats[] ViewStats(FullWeaponInfo _info) {

		WeaponInfo info = _info.Info;
		WeaponInfo maxStats = MaxStats.Info;
		return new Stats[] {
			new Stats { Name = StatsName[0], Value = maxStats.Damage > 0 ? (info.Damage / maxStats.Damage) : 0 },
			new Stats { Name = StatsName[1], Value = maxStats.MaxDispersion > 0 ? (1 - (info.MaxDispersion / maxStats.MaxDispersion)) : 1 },
			new Stats { Name = StatsName[2], Value = maxStats.MaxCountAmmoInCage > 0 ? ((float)info.MaxCountAmmoInCage / maxStats.MaxCountAmmoInCage) : 0 }
		};
	}
}
