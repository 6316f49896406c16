/*
 * Extracts query parameters from a Uri into a dictionary by regex matching over its path and
 * query.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class UriExtensions
{
    /// <summary>
    /// Each match starts at ?, &amp; or |, takes a key of word characters and dots, and takes a
    /// value up to the next ?, &amp;, | or ^. For example, "/p?a=1&amp;b.c=2" gives a=1 and b.c=2.
    /// </summary>
    static readonly Regex _regex = new Regex(@"[?|&]([\w\.]+)=([^?|^&]+)");

    public static Dictionary<string, string> ParseQueryString(this Uri uri)
    {
        var match = _regex.Match(uri.PathAndQuery);
        var paramaters = new Dictionary<string, string>();
        while (match.Success)
        {
            // Values are stored undecoded, and a repeated key throws, because Dictionary.Add
            // rejects duplicates.
            paramaters.Add(match.Groups[1].Value, match.Groups[2].Value);
            match = match.NextMatch();
        }

        return paramaters;
    }
}
