/*
 * Enters the interactive building of m_ShopType through EnterToInteractive when m_WithMessage is
 * set, and through EnterToInteractiveImmediate otherwise, passing the zone ID from SetID.
 */
using System;
using UnityEngine;

public class OpenShopExecutable : Executable
    ,PrilaVan.IExternalSpecialObjectRegistration
{
    [SerializeField]
    private ObjectType m_ShopType;

    [SerializeField]
    private bool m_WithMessage;
    
    private string m_IDZone;

    public override void Execute()
    {
        if (m_WithMessage)
        {
            MonoSingleton<ControllerEnterToBuilding>.I.EnterToInteractive(m_ShopType, 0, m_IDZone);
        }
        else
        {
            MonoSingleton<ControllerEnterToBuilding>.I.EnterToInteractiveImmediate(m_ShopType, 0, m_IDZone);
        }

    }

    public void SetID(string id)
    {
        // Keeps the second underscore-separated segment, so "a_b_c" gives "b"; the id needs at
        // least one underscore.
        m_IDZone = id.Split(new []{'_'})[1];
    }
}
