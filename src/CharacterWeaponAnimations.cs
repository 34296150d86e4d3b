/*
 * Holds the animation entries for one weapon subtype and applies each clip-name step to every
 * entry in turn.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterWeaponAnimations
{
    public WeaponsSubTypes SubType;
    public AnimationInfo[] Anims;

    public CharacterWeaponAnimations()
    {
        // Anims is null when the object is built in code, so the empty array keeps the loops below
        // from throwing; serialized data may fill it later.
        if (Anims == null)
        {
            Anims = new AnimationInfo[0];
        }
    }

    public void ChangeEditorToGameClipName()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            // Anims holds structs, so indexing the array changes each stored entry in place, not a
            // copy.
            Anims[i].ChangeEditorToGameClipName();
        }
    }

    public void ChangeGameToEditorClipName()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].ChangeGameToEditorClipName();
        }
    }

    public void SaveEditorClipName()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].SaveEditorClipName();
        }
    }

    public void OnValidate(RuntimeAnimatorController anim)
    {
        return;
    }
}
