using System;

/// <summary>
/// What a mob's drop gives when picked up: an amount of a currency.
/// </summary>
[Serializable]
public class McDropInfo
{
    public CurrencyType Currency = CurrencyType.MONEY;
    public int Count;
}
