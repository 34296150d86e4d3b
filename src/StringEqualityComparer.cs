/*
 * Compares strings by value with ==; Equals accepts nulls, but GetHashCode throws on a null
 * string.
 */
using System.Collections.Generic;

public class StringEqualityComparer : IEqualityComparer<string>
{
    public bool Equals(string b1, string b2)
    {
        return b1 == b2;
    }

    public int GetHashCode(string bx)
    {
        return bx.GetHashCode();
    }
}
