/*
 * Pickup that starts its lifetime each time it is enabled. On entry it passes dropInfo to
 * McController when Count is positive, always shows a fly-away marker with empty text, and
 * destroys itself.
 */
using UnityEngine;

public class McDrop : DropObject
{
    public McDropInfo dropInfo;
    ManagerTakenFlyView.ParamsTakenFlyView m_FlyParams = new ManagerTakenFlyView.ParamsTakenFlyView();

    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.ConditionsEnterPlayerOrPlayerVehicle(sender);
    }

    void OnEnable()
    {
        Burn(true);
    }

    void AddFly()
    {
        m_FlyParams.Position = transform.position;
        m_FlyParams.Text = string.Empty;
        m_FlyParams.Positiv = true;

        ManagerTakenFlyView.S_Add(m_FlyParams);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0)
        {
            McController.I.PickUpDrop(dropInfo);
        }
        AddFly();
        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {
    }
}
