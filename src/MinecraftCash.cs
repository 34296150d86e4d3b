/*
 * Entering the trigger shows a positive fly-view with empty text at this object's position,
 * refilling and resubmitting the one parameters object it keeps; leaving does nothing.
 */
using UnityEngine;

public class MinecraftCash : DropObject
{
    public MinecraftSprites Sprite;
    private ManagerTakenFlyView.ParamsTakenFlyView m_FlyParams = new ManagerTakenFlyView.ParamsTakenFlyView();
    private void AddFly()
    {
        m_FlyParams.Position = transform.position;
        m_FlyParams.Text = string.Empty;
        m_FlyParams.Positiv = true;

        if (m_FlyParams.Sprite == null)
        {
        }

        ManagerTakenFlyView.S_Add(m_FlyParams);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        AddFly();
    }

    protected override void ExitFromTrigger()
    {
        
    }
}
