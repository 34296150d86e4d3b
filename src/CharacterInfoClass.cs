/*
 * Computes Animator state and parameter hashes once in a static constructor, so animation code
 * looks them up by enum index instead of hashing strings. Most tables are built from enum value
 * names, so their indices follow the enum values from 0 up to the counts in CharCountEnums and
 * StaticDataCharacterCombat. CrossFadeInfo holds one cross-fade, by hash or by name, and applies
 * it to an Animator when asked.
 */
using UnityEngine;

#region Hashes

public class CharAnimHashes
{
    public static readonly int[]                    CombatStates;
    public static readonly int[,]                   MoveStates;
    public static readonly int[]                    FightStates;
    public static readonly int[]                    FallStates;
    public static readonly int[]                    Multipliers;
    public static readonly int                      i_Action;
    public static readonly int                      X, Y, Z;
    public static readonly int                      AnyAction;
    public static readonly int[,,]                  Moto_Sitting;
    public static readonly int[]                    Moto_Sit;
    public static readonly int                      Moto_Fall;
    public static readonly int                      Moto_Drop;
    /// <summary>
    /// This field initializer runs before the static constructor body, so the loop at the end can
    /// fill the array.
    /// </summary>
    public static readonly int[]                    FearStates = new int[2];

    static CharAnimHashes()
    {
        #region Characters

        MoveStates = new int[CharCountEnums.CountCharacterMoveStates, CharCountEnums.CountCharacterMoveTypes];
        for (int i = 0; i < CharCountEnums.CountCharacterMoveStates; i++)
        {
            for (int j = 0; j < CharCountEnums.CountCharacterMoveTypes; j++)
            {
                // State index i and type index j map to the Animator state whose name joins the
                // two enum names with no separator; an index with no named enum value would turn
                // into digits instead.
                MoveStates[i, j] = Animator.StringToHash(((CharacterMoveState)i).ToString() + ((CharacterMoveType)j).ToString());
            }
        }

        #endregion

        #region Fight

        FightStates = new int[CharCountEnums.CountCharacterFightStates];
        for (int i = 0; i < FightStates.Length; i++)
        {
            FightStates[i] = Animator.StringToHash(((CharacterFightState)i).ToString());
        }

        #endregion

        #region Fall

        FallStates = new int[CharCountEnums.CountCharacterFallStates];
        for (int i = 0; i < FallStates.Length; i++)
        {
            FallStates[i] = Animator.StringToHash(((CharacterFallState)i).ToString());
        }

        #endregion

        #region Combat

        // CombatStates and Multipliers share this count, so index i in both refers to the same
        // CharacterWeaponCombat value.
        int countCombatStates = StaticDataCharacterCombat.CountCharacterWeaponActions;
        CombatStates = new int[countCombatStates];
        for (int i = 0; i < CombatStates.Length; i++)
        {
            CombatStates[i] = Animator.StringToHash(((CharacterWeaponCombat)i).ToString());
        }

        i_Action = Animator.StringToHash("Action");

        X = Animator.StringToHash("X");
        Y = Animator.StringToHash("Y");
        Z = Animator.StringToHash("Z");

        AnyAction = Animator.StringToHash("AnyAction");

        Multipliers = new int[countCombatStates];
        for (int i = 0; i < Multipliers.Length; i++)
        {
            // Each multiplier parameter is the weapon action's name with "Multi" in front of it.
            Multipliers[i] = Animator.StringToHash("Multi" + ((CharacterWeaponCombat)i).ToString());
        }

        #endregion

        #region Moto

        // Every moto name carries this dotted path prefix, so these hashes match full-path state
        // names rather than short ones.
        string motoname = "Down.Vehicle.Moto.";

        // Indexed [side, seat, phase]: side 0 is L and 1 is R, seat 0 is driver and 1 is
        // passenger, phase 0 sits down and 1 stands up; for example [1, 1, 0] hashes
        // "SitDown_Pass_R".
        Moto_Sitting = new int[2, 2, 2];

        Moto_Sitting[0, 0, 0] = Animator.StringToHash(motoname + "SitDown_Driver_L");
        Moto_Sitting[1, 0, 0] = Animator.StringToHash(motoname + "SitDown_Driver_R");
        Moto_Sitting[0, 1, 0] = Animator.StringToHash(motoname + "SitDown_Pass_L");
        Moto_Sitting[1, 1, 0] = Animator.StringToHash(motoname + "SitDown_Pass_R");

        Moto_Sitting[0, 0, 1] = Animator.StringToHash(motoname + "StandUp_Driver_L");
        Moto_Sitting[1, 0, 1] = Animator.StringToHash(motoname + "StandUp_Driver_R");
        Moto_Sitting[0, 1, 1] = Animator.StringToHash(motoname + "StandUp_Pass_L");
        Moto_Sitting[1, 1, 1] = Animator.StringToHash(motoname + "StandUp_Pass_R");

        // Index 0 is the driver and 1 the passenger, matching the seat index of Moto_Sitting.
        Moto_Sit = new int[2];
        Moto_Sit[0] = Animator.StringToHash(motoname + "Sit_Driver");
        Moto_Sit[1] = Animator.StringToHash(motoname + "Sit_Pass");

        Moto_Drop = Animator.StringToHash(motoname + "Drop");
        Moto_Fall = Animator.StringToHash(motoname + "Fall");

        #endregion

        // With two entries this hashes "Fear1" and "Fear2".
        for (int i = 0; i < FearStates.Length; i++)
        {
            FearStates[i] = Animator.StringToHash("Fear" + (i + 1));
        }

    }

}

#endregion

public struct CrossFadeInfo
{
    /// <summary>
    /// A default-constructed struct has isCross false, so its Set does nothing; both constructors
    /// set it to true.
    /// </summary>
    bool isCross;

    int hash;
    string name;
    float transDurat;
    int layer;
    float time;
    bool isFixed;
    bool isHash;

    public CrossFadeInfo(int _hash, float _transDurat, int _layer, float _time, bool _isFixed)
    {
        hash = _hash;
        transDurat = _transDurat;
        isHash = true;
        layer = _layer;
        isFixed = _isFixed;
        time = _time;
        name = null;
        isCross = true;
    }

    public CrossFadeInfo(string _name, float _transDurat, int _layer, float _time, bool _isFixed)
    {
        hash = 0;
        transDurat = _transDurat;
        isHash = false;
        layer = _layer;
        isFixed = _isFixed;
        time = _time;
        name = _name;
        isCross = true;
    }

    /// <summary>
    /// CrossFadeInFixedTime takes the duration and start time in seconds, while CrossFade takes
    /// them as normalized values; the hash form avoids hashing a string on each call.
    /// </summary>
    public void Set(Animator anim)
    {
        if (!isCross)
            return;

        if (isFixed)
        {
            if (isHash)
                anim.CrossFadeInFixedTime(hash, transDurat, layer, time);
            else
                anim.CrossFadeInFixedTime(name, transDurat, layer, time);
        }
        else
        {
            if (isHash)
                anim.CrossFade(hash, transDurat, layer, time);
            else
                anim.CrossFade(name, transDurat, layer, time);
        }

    }

    /// <summary>
    /// Clearing Play cancels a stored cross-fade without rebuilding it, and setting it again
    /// re-arms it.
    /// </summary>
    public bool Play
    {
        get
        {
            return isCross;
        }
        set
        {
            isCross = value;
        }
    }
}
