/*
 * Money pickup. On entry with a positive Count and an available PlayerController, it adds Count to
 * money and shows a fly-away label with the amount and money sprite. It is destroyed in every
 * case.
 */
using UnityEngine;

public class MoneyCash : DropObject
{
    ManagerTakenFlyView.ParamsTakenFlyView m_FlyParams = new ManagerTakenFlyView.ParamsTakenFlyView();

    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.ConditionsEnterPlayerOrPlayerVehicle(sender);
    }

    void AddFly()
    {
        m_FlyParams.Position = transform.position;
        m_FlyParams.Text = Count.ToString();
        m_FlyParams.Positiv = Count >= 0;
        m_FlyParams.Sprite = MonoSingleton<SpriteData>.I.Money;
        ManagerTakenFlyView.S_Add(m_FlyParams);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0 && MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money += Count;

            AddFly();
        }

        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {
    }
}
