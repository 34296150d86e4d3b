/*
 * Combat base: the constructor runs the subclass Init first; static delegates supply a no-op
 * action and constant 1 or 0 checks.
 */
using UnityEngine;
public abstract class AbstractFightCombat
{
    protected abstract void Init();
    protected bool m_IsInit;

    public AbstractFightCombat()
    {
        Init();
    }
    protected static readonly System.Action empty = () => { };
    protected static readonly System.Func<int> emptyTrue = () => 1;
    protected static readonly System.Func<int> emptyFalse = () => 0;
}
