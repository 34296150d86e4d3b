/*
 * Singleton holding sprite references for the UI, plus a lookup that returns the sprite set
 * configured for a weapon subtype.
 */
using System;
using UnityEngine;

public class SpriteData : MonoSingleton<SpriteData>
{
    public Sprite   AdVideoWatch;
    public Sprite   Health;
    public Sprite   Armor;
    public Sprite   Money;
    public Sprite   Gems;
    public Sprite   House;
    public Sprite   Ammo;

    public Sprite[] Shops;

	public SpriteListArrayString BlackUIIcons;
    public SpriteListArrayMonstersType GoldRewardScreenshots;

	[Serializable]
	public class AdditionalWeaponsSprites : SwitchSprites<WeaponsSubTypes>
	{
		public Sprite GameChoosePanelSprite;
	}

	[SerializeField]
	private AdditionalWeaponsSprites[] m_WeaponsSprites;

	/// <summary>
	/// Returned when no entry matches, so callers always get an object, one whose sprites and type
	/// are left at their defaults.
	/// </summary>
	private AdditionalWeaponsSprites m_Empty = new AdditionalWeaponsSprites();

	private Sprite LogError()
	{
		return null;
	}

	protected override void Validate()
	{
	}

    /// <summary>
    /// Linear search that returns the first entry with the requested type; a missing array or an
    /// absent type both yield m_Empty rather than null.
    /// </summary>
    public AdditionalWeaponsSprites GetWeaponSpriteInfo(WeaponsSubTypes type)
    {
		if (m_WeaponsSprites == null)
		{
			LogError();
			return m_Empty;
		}
		for (int i = 0; i < m_WeaponsSprites.Length; ++i)
		{
			if (m_WeaponsSprites[i].type == type)
			{
				return m_WeaponsSprites[i];
			}
		}
		LogError();
		return m_Empty;
    }
}
