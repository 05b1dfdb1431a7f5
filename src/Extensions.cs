/*
 * Lets a string be split on one string separator, with options.
 */
using System;

public static class Extensions
{
    public static string[] Split(this string text, string separator, StringSplitOptions options)
    {
        return text.Split(new[] { separator }, options);
    }
}
