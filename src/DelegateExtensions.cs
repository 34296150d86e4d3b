/*
 * Evaluates each handler of a multicast Func<bool> on its own and combines the results with AND or
 * OR, where a plain call would return only the last handler's value. Both helpers treat a null
 * delegate as true and stop at the first deciding result.
 */
using System;

public static class DelegateExtensions
{
    public enum TypeCheckBool
    {
        And,
        Or
    }

    public static bool Invoke(this Func<bool> func, TypeCheckBool check = TypeCheckBool.And)
    {
        switch (check)
        {
            case TypeCheckBool.And:
                return AndFuncInvoke(func);
            case TypeCheckBool.Or:
                return OrFuncInvoke(func);
            default:
                return true;
        }
    }

    public static bool AndFuncInvoke(this Func<bool> func)
    {
        if (func == null)
            return true;

        var l = func.GetInvocationList();

        for (int i = 0; i < l.Length; i++)
        {
            // For handlers returning true, false, true, this returns false at the second one and
            // never calls the third.
            if (!(bool)(l[i].DynamicInvoke()))
                return false;
        }

        return true;
    }

    public static bool OrFuncInvoke(this Func<bool> func)
    {
        if (func == null)
            return true;

        var l = func.GetInvocationList();

        for (int i = 0; i < l.Length; i++)
        {
            if ((bool)(l[i].DynamicInvoke()))
                return true;
        }

        // A non-null list in which no handler returns true yields false.
        return false;
    }
}
