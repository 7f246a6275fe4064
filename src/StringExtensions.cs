using System;

public static class StringExtensions
{
    public static T StringToEnum<T>(this string value)
    {
        // Case-sensitive; an unknown name or a null value throws from Enum.Parse.
        return (T)Enum.Parse(typeof(T), value);
    }
}
