/*
 * Serializable command that overwrites health, armor, and the Immortal and Invulnerable flags of
 * an object's ILifeControl. Each group is applied only when its Set flag is on.
 */
using System;
using UnityEngine;

[Serializable]
public class OverrideLifeControlCommand : ICommand<GameObject>
{
    [SerializeField]
    private bool SetArmor;
    [SerializeField]
    private bool SetOptions;
    [SerializeField]
    private bool Immortal;
    [SerializeField]
    private bool Invulnerable;
    [SerializeField]
    private bool SetHP = true;
    [SerializeField]
    private float CurrentHP = 100f;
    [SerializeField]
    private float MaxHP = 100f;
    [SerializeField]
    private float CurrentArmor = 50f;
    [SerializeField]
    private float MaxArmor = 50f;

    public bool Execute(GameObject go)
    {
        var lifeController = go.GetComponent<ILifeControl>();
        // Returning false tells the caller that nothing was applied.
        if (lifeController == null)
        {
            return false;
        }

        if (SetHP)
        {
            // The minimum is always 0, so with the defaults this sets 100 of 100 HP.
            lifeController.SetHealth(CurrentHP, minHealth: 0, maxHealth: MaxHP);
        }
        if (SetArmor)
        {
            lifeController.SetArmor(CurrentArmor, minArmor: 0, maxArmor: MaxArmor);
        }

        if (SetOptions)
        {
            // Both flags are written together, so turning on SetOptions with the defaults clears
            // both.
            lifeController.Immortal = Immortal;
            lifeController.Invulnerable = Invulnerable;
        }
        return true;
    }
}
