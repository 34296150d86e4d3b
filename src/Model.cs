/*
 * Abstract serializable base for models, with availability and visibility flags, an extra id and a
 * cached GameObject; subclasses supply init, object, stats and count.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Model : IdentifierClass
{
    public byte Available;
    public byte Visible;
    public int ADD_ID;
    protected GameObject cacheGO;

    public Model GetModel { get { return this; } }

    public abstract void Init();
    public abstract GameObject GetObject();
    public abstract Stats[] ViewStats();
    public abstract string GetCount();
}
