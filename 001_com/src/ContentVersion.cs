using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>A short name for a piece of content that changes whenever the content does.</summary>
public static class ContentVersion
{
    public static string Of(string content)
    {
        return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(content ?? string.Empty)), 0, 4);
    }
}
