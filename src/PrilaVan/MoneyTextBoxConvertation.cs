/*
 * Formats a money amount for a text box, padding it to six digits with zeros wrapped in a color
 * tag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class MoneyTextBoxConvertation
    {
        static private int m_MaxDigits = 6;
        static private readonly string m_OpenTag = "<color=#ffffff40>";
        static private readonly string m_CloseTag = "</color>";

        static public string Refresh(int value)
        {
            if (value > StaticData.MaxMoney)
                value = StaticData.MaxMoney;

            var newVal = value.ToString();

            // Example: 1234 gives two tagged zeros, then "1234"; values with six or more digits
            // return unchanged after clamping to MaxMoney.
            if (newVal.Length < m_MaxDigits)
                return m_OpenTag + new string('0', m_MaxDigits - newVal.Length) + m_CloseTag + newVal;

            return newVal;
        }
    }
}
