/*
 * Serializable lists that map keys to sprites, with concrete subclasses for string keys and
 * mission monster-type keys that share the generic lookup.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteElement<T>
{
    public T Name;
    public Sprite Sprite;
}
[Serializable]
public class SpriteListArrayString : SpriteListArray<string, SpriteListElementStr>
{

}
[Serializable]
public class SpriteListArrayMonstersType : SpriteListArray<ControllerStartMission.StartMissionParameters.MonstersType, SpriteListElementMT>
{
    
}
[Serializable]
public class SpriteListElementStr : SpriteElement<string> { }
[Serializable]
public class SpriteListElementMT : SpriteElement<ControllerStartMission.StartMissionParameters.MonstersType> { }

[Serializable]
public class SpriteListArray<T, T2> where T2 : SpriteElement<T>
{
    [SerializeField]
    private T2[] m_SpriteList;

    /// <summary>
    /// Searches from the end, so when two entries share a name the later one wins; returns null
    /// when no entry matches.
    /// </summary>
    public Sprite GetSpriteByName(T name)
    {
        for (int i = m_SpriteList.Length - 1; i >= 0; --i)
        {
            if (m_SpriteList[i].Name.Equals(name))
                return m_SpriteList[i].Sprite;
        }
        return null;
    }
}
