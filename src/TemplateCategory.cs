/*
 * Abstract serializable category holding a list of models of type T, plus availability and
 * visibility values, initialised by subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class TemplateCategory<T> : IdentifierClass
{
    public int Available;
    public int Visible;

    public List<T> Models;

    public abstract void Init();
}
