/*
 * Computes the same three ratio stats as WeaponData, but directly on WeaponInfo items and MaxStats
 * without the FullWeaponInfo wrapper.
 */
using UnityEngine;

public class WeaponData2 : TemplateData<WeaponInfo> {

	public static string[] StatsName;

    public WeaponData2(int ID, WeaponInfo maxStats, WeaponInfo[] items) : base(ID, maxStats, items) { }

    public override Stats[] ViewStats(WeaponInfo info) {
		// StatsName must hold at least three entries; when the maximum dispersion is 0, accuracy
		// is reported as a full 1.
		return new Stats[] {
			new Stats { Name = StatsName[0], Value = MaxStats.Damage > 0 ? (info.Damage / MaxStats.Damage) : 0 },
			new Stats { Name = StatsName[1], Value = MaxStats.MaxDispersion > 0 ? (1 - (info.MaxDispersion / MaxStats.MaxDispersion)) : 1 },
			new Stats { Name = StatsName[2], Value = MaxStats.MaxCountAmmoInCage > 0 ? ((float)info.MaxCountAmmoInCage / MaxStats.MaxCountAmmoInCage) : 0 }
		};
	}
}
