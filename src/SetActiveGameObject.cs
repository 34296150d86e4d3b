/*
 * Command that sets a game object's active state to m_Active and always returns true.
 */
using System;
using UnityEngine;

[Serializable]
public class SetActiveGameObject : ICommand<GameObject>
{
    [SerializeField]
    private bool m_Active = true;

    public bool Execute(GameObject go)
    {
        go.SetActive(m_Active);
        return true;
    }
}
