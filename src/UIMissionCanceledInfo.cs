/*
 * Mission-canceled panel whose Set only activates it through the base Active.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMissionCanceledInfo : IPanelElementUI
{
    public void Set()
    {
        Active(true);
    }
}
