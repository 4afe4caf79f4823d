/// <summary>
/// Upper-cases the first character invariantly; null or empty strings come back unchanged.
/// </summary>
public static class StringExtensions
{
    public static string ToUpperFirstLetter(this string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return s;
        }
        return char.ToUpperInvariant(s[0]) + s.Substring(1);
    }
}
