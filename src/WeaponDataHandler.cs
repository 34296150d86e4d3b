/*
 * Follows the player's current weapon and raises callbacks on weapon switch, on weapon data
 * change, and when total ammo drops from positive to zero or below. Active rebinds to
 * PlayerController.I.ControlWeapon. Activation and each switch reset m_LastFullAmmo, so depletion
 * is judged for one weapon at a time.
 */
using System;

public class WeaponDataHandler {
	PlayerWeaponControl m_WeaponControl;
	int m_LastFullAmmo;

	// [+] Public
	#region Props
	public Action<GlobalWeapon> SwitchCurrentWeapon { get; set; }
	public Action<GlobalWeapon> ChangeCurrentWeaponData { get; set; }
	public Action<GlobalWeapon> OutOfCurrentWeaponAmmo { get; set; }
	#endregion

	bool CheckOutOfAmmo(GlobalWeapon weap) {
		int newValue = weap.Ammo.FullAmmo;
		// A drop from 3 to 0 reports true; 0 to 0 does not, so empty stays one report.
		bool state = (m_LastFullAmmo > 0 && newValue <= 0);
		m_LastFullAmmo = newValue;
		return state;
	}

	public void Active(bool state) {
		// Without a PlayerController, nothing changes, including unsubscribing an earlier binding.
		if(PlayerController.Can) {
			if(m_WeaponControl != null) {
				m_WeaponControl.ChangeCurrentWeapon -= OnChangeCurrentWeapon;
				m_WeaponControl.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;
				m_WeaponControl = null;
			}
			if(!state) {
				return;
			}
			m_WeaponControl = PlayerController.I.ControlWeapon;
			m_WeaponControl.ChangeCurrentWeapon += OnChangeCurrentWeapon;
			m_WeaponControl.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
			m_LastFullAmmo = GetCurrent().Ammo.FullAmmo;
		}
	}

	private GlobalWeapon GetCurrent() {
		return m_WeaponControl.CurrentWeapon;
	}

	private void OnChangeCurrentWeapon() {
		GlobalWeapon cur = GetCurrent();
		m_LastFullAmmo = cur.Ammo.FullAmmo;
		if(SwitchCurrentWeapon != null) {
			SwitchCurrentWeapon(cur);
		}
	}

	private void OnChangeCurrentWeaponData() {
		GlobalWeapon cur = GetCurrent();
		if(CheckOutOfAmmo(cur) && OutOfCurrentWeaponAmmo != null) {
			OutOfCurrentWeaponAmmo(cur);
		}
		if(ChangeCurrentWeaponData != null) {
			ChangeCurrentWeaponData(cur);
		}
	}
}
