/// <summary>
/// Wraps strings in Unity rich-text tags for color, size, bold and italic, and removes emoji
/// characters.
/// </summary>
public static class StringExtension
{
    public static string Coloring(this string str, string color)
    {
        // Calls nest: "hi".Red().Bold() yields <b><color=red>hi</color></b>.
        return string.Format("<color={0}>{1}</color>", color, str);
    }

    public static string Red(this string str)
    {
        return Coloring(str, "red");
    }

    public static string Green(this string str)
    {
        return Coloring(str, "green");
    }

    public static string Blue(this string str)
    {
        return Coloring(str, "blue");
    }

    public static string Magenta(this string str)
    {
        return Coloring(str, "magenta");
    }

    public static string Cyan(this string str)
    {
        return Coloring(str, "cyan");
    }

    public static string Orange(this string str)
    {
        return Coloring(str, "orange");
    }

    public static string Yellow(this string str)
    {
        return Coloring(str, "yellow");
    }

    public static string Lightblue(this string str)
    {
        return Coloring(str, "lightblue");
    }

    public static string Resize(this string str, int size)
    {
        // "x".Resize(20) yields <size=20>x</size>; Medium, Small and Large use 11, 9 and 16.
        return string.Format("<size={0}>{1}</size>", size, str);
    }

    public static string Medium(this string str)
    {
        return Resize(str, 11);
    }

    public static string Small(this string str)
    {
        return Resize(str, 9);
    }

    public static string Large(this string str)
    {
        return Resize(str, 16);
    }

    /// <summary>
    /// Drops emoji: characters outside the basic plane (surrogate pairs), the symbol and dingbat
    /// blocks, and the joiner and variation selectors that go with them.
    /// </summary>
    public static string RejectEmoji(this string str)
    {
        // Capacity is the input length, since the result can only shrink.
        var sb = new System.Text.StringBuilder(str.Length);
        foreach (char c in str)
        {
            if (char.IsSurrogate(c) || (c >= '\u2600' && c <= '\u27BF') || c == '\u200D' || (c >= '\uFE00' && c <= '\uFE0F'))
            {
                continue;
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    public static string Bold(this string str)
    {
        return string.Format("<b>{0}</b>", str);
    }

    public static string Italic(this string str)
    {
        return string.Format("<i>{0}</i>", str);
    }
}
