/*
 * Shows floating damage numbers for damage dealt by the player. It listens to the global damage
 * event and keeps only hits whose owner's GameObject is the player's. In one-target mode, hits are
 * summed per damaged transform during the frame, and Update shows one number per object before
 * resetting the buffer. Otherwise each hit is shown at once. The Fly params object is shared and
 * refilled for every number shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageArgs : EventArgs
{
    public OutDamageInfo Dmg;

    public DamageArgs SetDamage(int inDmg, int recvDmg)
    {
        return this;
    }

    public DamageArgs Set(bool ignoreArmor, GameObject subject = null, IOwner owner = null)
    {
        return this;
    }
}

public class HandlerDamageForUnitByPlayer : MonoBehaviour
{
    private class Node
    {
        /// <summary>
        /// Damaged object for this frame; it is set to null once its number has been shown, which
        /// marks the slot as free.
        /// </summary>
        public Transform TakedObj;
        public float AllDmg;
    }
    [SerializeField]
    private bool m_UseFly;
    private ManagerTakenFlyView.ParamsTakenFlyView m_FlyParams;
    [Tooltip("Один Fly на один объект, если источников урона несколько")]
    [SerializeField]
    private bool m_OnlyOneTarget = true;
    /// <summary>
    /// Reusable buffer of per-object totals. Slots are recycled rather than removed.
    /// </summary>
    private List<Node> m_TakedDamageObjs = new List<Node>(10);
    /// <summary>
    /// Number of slots filled since the last Update flush. Slots at or past this index are reused
    /// before the list grows.
    /// </summary>
    private int m_Count;

    void Start()
    {
        m_FlyParams = new ManagerTakenFlyView.ParamsTakenFlyView();
        m_FlyParams.IsTextColor     = true;
        m_FlyParams.TextColor       = Color.red;
        UnitStaticEvents.GlobalTakenDamage += OnTakenDamage;
    }

    void OnDestroy()
    {
        UnitStaticEvents.GlobalTakenDamage -= OnTakenDamage;
    }

    /// <summary>
    /// Adds damage to an existing slot for the same object, or else fills slot m_Count. For
    /// example, hits of 10, 5 and 5 on one object in the same frame leave a single slot holding 20.
    /// </summary>
    private void Add(Transform obj, float dmg)
    {
        int count = m_TakedDamageObjs.Count;
        Node node;
        // Flushed slots hold null, so they never match a live object here.
        for (int i = count - 1; i >= 0; i--)
        {
            node = m_TakedDamageObjs[i];
            if (node.TakedObj == obj)
            {
                node.AllDmg += dmg;
                return;
            }
        }
        if (m_Count < count)
        {
            node = m_TakedDamageObjs[m_Count];
            node.TakedObj   = obj;
            node.AllDmg     = dmg;
        }
        else
            m_TakedDamageObjs.Add(new Node() { TakedObj = obj, AllDmg = dmg });
        m_Count++;
    }

    private void OnTakenDamage(object sender, DamageArgs args)
    {
        if (args.Dmg.Owner == null)
            return;
        // если игрок сделал дамаг
        if (args.Dmg.Owner.GameObj == Player.Info.GO)
        {
            // дамаг по объекту мог наложить модификатор на объект без задней части с помощью обстрела, его проигнорим
            MonoBehaviour mb = sender as MonoBehaviour;
            if (mb == null)
                return;
            if (m_OnlyOneTarget)
                Add(mb.transform, args.Dmg.ReceivedDmg);
            else
                Fly((int)args.Dmg.ReceivedDmg, mb.transform.position);
        }
    }

    /// <summary>
    /// Damage is cast to int before it gets here, so 0.7 becomes 0 and is skipped. Negative damage
    /// is shown with Positiv set to true.
    /// </summary>
    private void Fly(int dmg, Vector3 pos)
    {
        if (dmg == 0)
            return;
        m_FlyParams.Position    = pos;
        m_FlyParams.Text        = dmg.ToString();
        m_FlyParams.Positiv     = dmg >= 0 ? false : true;

        // The params are filled even when m_UseFly is false. Only the call that displays them is
        // gated.
        if (m_UseFly)
            ManagerTakenFlyView.S_Add(m_FlyParams);
    }

    void Update()
    {
        if (!m_OnlyOneTarget)
            return;

        Node node;
        // Shows one number per object with its summed damage, then clears the object so the slot
        // counts as free.
        for (int i = m_TakedDamageObjs.Count - 1; i >= 0; i--)
        {
            node = m_TakedDamageObjs[i];
            if (node.TakedObj == null)
                continue;
            Fly((int)node.AllDmg, node.TakedObj.position);
            node.TakedObj = null;
        }
        // Resetting m_Count lets the next frame's hits overwrite the slots from the start.
        m_Count = 0;
    }
}
