using System;
using System.Globalization;

public static class NumericHelper
{
    /// <summary>Number format with "," as thousands separator and "." as decimal point.</summary>
    public static readonly IFormatProvider Culture = CultureInfo.InvariantCulture;

    static readonly string[] s_roman = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

    /// <summary>Whole number with thousands separators, e.g. 12,345.</summary>
    public static string Format(float value)
    {
        return value.ToString("#,0", Culture);
    }

    /// <summary>Spell level (0 = first level, -1 = not bought: empty) as a Roman numeral.</summary>
    public static string ToRoman(int level)
    {
        return s_roman[level + 1];
    }
}
