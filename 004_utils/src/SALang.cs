/*
 * Looks up text through whatever ITranslator is assigned to Translator. When none is set, Tran
 * returns the given fallback, filling in bracketed placeholders itself. ReplaceString swaps each
 * "[key]" for its value, so "Hi [name]" with name=Ann gives "Hi Ann". Culture starts as the
 * current culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System;

public static class SALang
{
	public static ITranslator Translator;

    public static bool HasTran(string id)
    {
        return Translator != null && Translator.HasTran(id);
    }
	public static string Tran(string id, string fallback = null)
	{
        return Tran(id, null, fallback);
	}

    public static string Tran(string id, Dictionary<string, string> replacements, string fallback = null)
    {
        if (Translator == null)
        {
            // A null fallback is returned as is, since ReplaceString needs non-null text.
            return replacements == null || fallback == null ? fallback : ReplaceString(fallback, replacements);
        }

        return Translator.Tran(id, replacements, fallback);
    }

    public static String ReplaceString(String text, Dictionary<string, string> replacements)
    {
        string tranString = text;
        // Each pass works on the previous result, so a value that itself contains "[otherKey]" can
        // be replaced again by a later pass.
        foreach (KeyValuePair<string, string> kv in replacements)
        {
            tranString = tranString.Replace("[" + kv.Key + "]", kv.Value);
        }
        return tranString;
    }
    
	public static CultureInfo Culture = CultureInfo.CurrentCulture;
}
