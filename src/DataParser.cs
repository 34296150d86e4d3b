/*
 * Converts between delimited text and arrays or dictionaries of simple values, in both directions.
 * Readers split the text on separator characters and turn each piece into a typed value through
 * StrToTemplate, skipping or defaulting pieces that fail. Writers append items and separators into
 * one shared static StringBuilder, trim the final separator and return a new string. The defaults
 * are '|' between records, '=' between key and value and ',' between list items, and a reader must
 * use the same separators as the writer. The byte-array variants only wrap the dictionary reader
 * and writer with UTF-8 encoding.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;

public class DataParser
{
    public const char DefSprtBetweenValues = '|';
    public const char DefSprtBetweenListValues = ',';
    public const char DefSprtBetweenKeyValue = '=';
    /// <summary>
    /// Every writer method uses this one builder; each clears it before use and returns a copy made
    /// by ToString, so the next call does not change an earlier result.
    /// </summary>
    private static StringBuilder m_stringBuilder = new StringBuilder(9984);

    public DataParser()
    {
    }

    /// <summary>
    /// Parses records like "1=2,3|4=5" into {1:[2,3], 4:[5]} for int keys and values. Records
    /// without exactly one key-value separator are reported and skipped. Records with an empty
    /// value, an unparsable key or a key already seen are dropped silently, so the first occurrence
    /// of a key wins.
    /// </summary>
    public static Dictionary<T1, List<T2>> ConvertStringTo_T_TList_Dictionary<T1, T2>(ref string inputString,
        char separateBetweenListValues = DefSprtBetweenListValues,
        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        Dictionary<T1, List<T2>> outDict = new Dictionary<T1, List<T2>>();
        if (string.IsNullOrEmpty(inputString) == false)
        {
            string[] massInputValue = inputString.Split(separateBetweenValues);
            for (int c = 0; c < massInputValue.Length; c++)
            {
                string[] massKeyValue = massInputValue[c].Split(separateBetweenKey_Value);
                if (massKeyValue.Length != 2)
                {
                    EditorDebugError.AnyError(typeof(DataParser), "record(key=value) is null", false);
                    continue;
                }
                if (string.IsNullOrEmpty(massKeyValue[1]))
                    continue;
                T1 key = default(T1);
                if (StrToTemplate(massKeyValue[0], ref key) == false)
                    continue;
                if (outDict.ContainsKey(key) == true)
                    continue;
                string[] massValueList = massKeyValue[1].Split(separateBetweenListValues);
                int listCount = massValueList.Length;
                if (listCount == 0)
                    continue;
                // The key is added before its items are parsed, so a record whose items all fail
                // still yields the key with an empty list; with int items, "1=2,x,3" gives [2,3].
                List<T2> outList = new List<T2>(listCount);
                outDict.Add(key, outList);
                for (int vi = 0; vi < listCount; vi++)
                {
                    T2 value = default(T2);
                    if (StrToTemplate(massValueList[vi], ref value) == true)
                        outList.Add(value);
                }
            }
        }
        return outDict;
    }
    /// <summary>
    /// Writes the reverse format: {1:[2,3], 4:[]} goes "1=2,3," to "1=2,3|4=|" to "1=2,3|4=". An
    /// empty list leaves just "key=", which the reader above skips, so empty lists do not survive a
    /// round trip. Keys and items are written with their ToString text.
    /// </summary>
    public static string Convert_T_TList_DictionaryToString<T1, T2>(Dictionary<T1, List<T2>> innerDict,
        char separateBetweenListValues = DefSprtBetweenListValues,
        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        if (innerDict == null || innerDict.Count == 0)
        {
            return string.Empty;
        }
        m_stringBuilder.Remove(0, m_stringBuilder.Length);
        foreach (T1 key in innerDict.Keys)
        {
            m_stringBuilder.Append(key);
            m_stringBuilder.Append(separateBetweenKey_Value);
            List<T2> list = innerDict[key];
            foreach (T2 value in list)
            {
                m_stringBuilder.Append(value);
                m_stringBuilder.Append(separateBetweenListValues);
            }
            // The trailing list separator is dropped only when one was written; with an empty list
            // the last character is the key-value separator, which must stay.
            if (list.Count > 0)
                m_stringBuilder.Remove(m_stringBuilder.Length - 1, 1);
            m_stringBuilder.Append(separateBetweenValues);
        }
        // Count is above zero here, so at least one record separator is there to drop.
        m_stringBuilder.Remove(m_stringBuilder.Length - 1, 1);
        return m_stringBuilder.ToString();
    }

    /// <summary>
    /// Joins elements with the separator, so [1,2,3] becomes "1|2|3"; null or empty input gives an
    /// empty string.
    /// </summary>
    public static string Convert_T_ArrayToString<T>(T[] incomeMass,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        if (incomeMass == null || incomeMass.Length == 0)
        {
            return string.Empty;
        }
        m_stringBuilder.Remove(0, m_stringBuilder.Length);
        for (int c = 0; c < incomeMass.Length; c++)
        {
            m_stringBuilder.Append(incomeMass[c]);
            m_stringBuilder.Append(separateBetweenValues);
        }
        m_stringBuilder.Remove(m_stringBuilder.Length - 1, 1);
        return m_stringBuilder.ToString();
    }

    /// <summary>
    /// Unlike the dictionary readers, this keeps one slot per piece: a piece that fails to parse
    /// leaves default(T), so "1|x|3" read as int gives [1,0,3]. Null or empty input gives an empty
    /// array.
    /// </summary>
    public static T[] ConvertStringTo_T_Array<T>(ref string inputString,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        if (string.IsNullOrEmpty(inputString) == false)
        {
            string[] massStr = inputString.Split(separateBetweenValues);
            T[] massT = new T[massStr.Length];
            T value;
            for (int c = 0; c < massStr.Length; c++)
            {
                value = default(T);
                StrToTemplate(massStr[c], ref value);
                massT[c] = value;
            }
            return massT;
        }
        return new T[0];
    }

    /// <summary>
    /// These three helpers return defaultValue whenever parsing fails, null text included.
    /// </summary>
    public static int StrToInt(string text, int defaultValue)
    {
        int val;
        return int.TryParse(text, out val) ? val : defaultValue;
    }

    public static float StrToFloat(string text, float defaultValue)
    {
        float val;
        return float.TryParse(text, out val) ? val : defaultValue;
    }

    public static long StrToLong(string text, long defaultValue)
    {
        long val;
        return long.TryParse(text, out val) ? val : defaultValue;
    }

    /// <summary>
    /// Supports only int, float, long, string, double and byte; any other T returns false and
    /// leaves result as it was.
    /// </summary>
    public static bool StrToTemplate<T>(string text, ref T result)
    {
        // Each branch needs non-empty text that parses. The cast through object hands the concrete
        // value back as T and cannot fail, because the type check has already matched. No format
        // provider is passed, so numbers are parsed with the current culture's format.
        if (typeof(T) == typeof(int))
        {
            int val;
            if (string.IsNullOrEmpty(text) == false && int.TryParse(text, out val))
            {
                result = (T)(object)val;
                return true;
            }
        }
        else if (typeof(T) == typeof(float))
        {
            float val;
            if (string.IsNullOrEmpty(text) == false && float.TryParse(text, out val))
            {
                result = (T)(object)val;
                return true;
            }
        }
        else if (typeof(T) == typeof(long))
        {
            long val;
            if (string.IsNullOrEmpty(text) == false && long.TryParse(text, out val))
            {
                result = (T)(object)val;
                return true;
            }
        }
        else if (typeof(T) == typeof(string))
        {
            // Strings need no parsing, but an empty string still counts as a failure and leaves
            // result unchanged.
            if (string.IsNullOrEmpty(text) == false)
            {
                result = (T)(object)text;
                return true;
            }
        }
        else if (typeof(T) == typeof(double))
        {
            double val;
            if (string.IsNullOrEmpty(text) == false && double.TryParse(text, out val))
            {
                result = (T)(object)val;
                return true;
            }
        }
        else if (typeof(T) == typeof(byte))
        {
            byte val;
            if (string.IsNullOrEmpty(text) == false && byte.TryParse(text, out val))
            {
                result = (T)(object)val;
                return true;
            }
        }
        else
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Adds a pair only when the key parses, is not already present and the value parses; on any
    /// failure the dictionary is left as it was.
    /// </summary>
    private static bool AddToDict<T1, T2>(Dictionary<T1, T2> dict, string key, string value)
    {
        T1 tempKey = default(T1);
        if (StrToTemplate(key, ref tempKey) == false || dict.ContainsKey(tempKey) == true)
            return false;
        T2 tempValue = default(T2);
        if (StrToTemplate(value, ref tempValue) == false)
            return false;
        dict.Add(tempKey, tempValue);
        return true;
    }

    /// <summary>
    /// Parses "1=10|2=20" into {1:10, 2:20}. Records with other than one key-value separator, such
    /// as "a=b=c" or the empty piece after a trailing "|", are reported as null records. Records
    /// that AddToDict rejects, duplicate keys included, are reported as bad. Both kinds are skipped
    /// and parsing continues.
    /// </summary>
    public static Dictionary<T1, T2> ConvertStringTo_T_T_Dictionary<T1, T2>(string inputString,
        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        Dictionary<T1, T2> outDict = new Dictionary<T1, T2>();
        if (string.IsNullOrEmpty(inputString) == false)
        {
            string[] records = inputString.Split(separateBetweenValues);
            for (int i = 0; i < records.Length; i++)
            {
                string[] keyValue = records[i].Split(separateBetweenKey_Value);
                if (keyValue.Length != 2)
                {
                    EditorDebugError.AnyError(typeof(DataParser), "record(key=value) is null", false);
                    continue;
                }
                if (AddToDict(outDict, keyValue[0], keyValue[1]) == false)
                {
                    EditorDebugError.AnyError(typeof(DataParser), "record(key=value) is BAD", false);
                    continue;
                }
            }
        }
        return outDict;
    }
    /// <summary>
    /// Writes each pair as "key=value|" and drops the final separator, so {1:10, 2:20} becomes
    /// "1=10|2=20".
    /// </summary>
    public static string Convert_T_T_DictionaryToString<T1, T2>(Dictionary<T1, T2> innerDict,
        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        if (innerDict == null || innerDict.Count == 0)
        {
            return string.Empty;
        }
        m_stringBuilder.Remove(0, m_stringBuilder.Length);
        foreach (T1 key in innerDict.Keys)
        {
            m_stringBuilder.Append(key.ToString());
            m_stringBuilder.Append(separateBetweenKey_Value);
            m_stringBuilder.Append(innerDict[key].ToString());
            m_stringBuilder.Append(separateBetweenValues);
        }
        m_stringBuilder.Remove(m_stringBuilder.Length - 1, 1);
        return m_stringBuilder.ToString();
    }

    public static byte[] Convert_T_T_DictionaryTo_byte_Array<T1, T2>(Dictionary<T1, T2> innerDict,
        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        return Encoding.UTF8.GetBytes(Convert_T_T_DictionaryToString(innerDict, separateBetweenKey_Value, separateBetweenValues));
    }

    public static Dictionary<T1, T2> Convert_byte_ArrayTo_T_T_Dictionary<T1, T2>(byte[] inMassByte,
        char separateBetweenKey_Value = DefSprtBetweenKeyValue,
        char separateBetweenValues = DefSprtBetweenValues)
    {
        // Null or empty bytes become an empty string, which the reader turns into an empty
        // dictionary.
        string inputStr = (inMassByte != null && inMassByte.Length != 0) ? Encoding.UTF8.GetString(inMassByte) : string.Empty;
        return ConvertStringTo_T_T_Dictionary<T1, T2>(inputStr, separateBetweenKey_Value, separateBetweenValues);
    }

    public static byte[] StringToMassByte(ref string inStr)
    {
        return Encoding.UTF8.GetBytes(inStr.ToString());
    }

    public static string MassByteToString(byte[] inMassByte)
    {
        return Encoding.UTF8.GetString(inMassByte);
    }
}
