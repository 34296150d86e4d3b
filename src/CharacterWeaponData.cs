/*
 * A scene component that publishes itself as a static instance, renames its weapon clips on Awake,
 * and finds animation sets by weapon subtype.
 */
using UnityEngine;

public class CharacterWeaponData : MonoBehaviour
{
    public CharacterWeaponAnimations[] Animations;
    public static CharacterWeaponData I;

    void Awake()
    {
        // The last instance to Awake becomes I, and each Awake renames the clips of its own
        // animation sets.
        I = this;
        ChangeEditorToGameClipName();
    }

    void ChangeEditorToGameClipName()
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            Animations[i].ChangeEditorToGameClipName();
        }
    }

    public CharacterWeaponAnimations GetWeaponAnimations(WeaponsKinds kind)
    {
        // The kind is first turned into its subtype, and the first set with that subtype wins.
        var type = StaticDataObjects.Weapons.SubtypeByType(kind);
        for (int i = 0; i < Animations.Length; i++)
        {
            if (Animations[i].SubType == type)
            {
                return Animations[i];
            }
        }
        // An unmatched subtype gets a fresh empty set rather than null, so callers can loop over
        // Anims without a null check.
        return new CharacterWeaponAnimations();
    }
}
