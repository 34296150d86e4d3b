/*
 * Plain data used by CharacterCombat: per-frame input requests stored as ints (set to 1 to
 * request, cleared by Reset), serializable equip and reload flags, and StateInfo, which holds a
 * priority with per-transition priority and speed arrays and optional start, exit and end
 * callbacks.
 */
using UnityEngine;

public class InputCharacterCombat
{
    public int Attack;
    public int Reload;
    public int Aim;
    public int ReturnInBackWeapon;
    public int PickUpWeapon;

    public void Reset()
    {
        // CharacterCombat.Update calls this at least once per frame, so requests last only until
        // then.
        Attack = Reload = Aim = ReturnInBackWeapon = PickUpWeapon = 0;
    }
}
[System.Serializable]
public class ParametersCharacterCombat
{
    public bool IsEquipWeapon = true;

    public bool AutoEquipWeapon = true;

    public bool AutoReload = true;
}

public class StateInfo
{
    public int priority;
    /// <summary>
    /// Максимальный приоритет срабатывает, если текущий меньше сохр значения
    /// </summary>
    public int[] priorityTrans;
    public float[] speedTrans;
    public float[] speedAnimTrans;

    public System.Action ActionStart;
    public System.Action ActionExit;
    public System.Func<int> CheckActionEnd;

    /// <summary>
    /// Allocates priorityTrans and speedTrans with count entries and leaves speedAnimTrans null.
    /// The one-argument constructor leaves all three null.
    /// </summary>
    public StateInfo(int p, int count)
    {
        priority = p;
        priorityTrans = new int[count];
        speedTrans = new float[count];
    }

    public StateInfo(int p)
    {
        priority = p;
    }

    /// <summary>
    /// Replaces both speed arrays and returns this, so it can follow a constructor in one
    /// expression.
    /// </summary>
    public StateInfo SetSpeeds(float[] SpeedTrans, float[] SpeedAnimTrans)
    {
        speedTrans = SpeedTrans;
        speedAnimTrans = SpeedAnimTrans;
        return this;
    }

}
