using System.Security.Cryptography;
using System.Text;

/// <summary>A short name for a piece of content that changes whenever the content does.</summary>
public static class ContentVersion
{
    public static string Of(string content)
    {
        var hash = SHA1.HashData(Encoding.UTF8.GetBytes(content ?? string.Empty));
        var sb = new StringBuilder();
        for (int i = 0; i < 4; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
