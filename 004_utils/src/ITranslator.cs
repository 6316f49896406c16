using System.Collections.Generic;

/// <summary>
/// The translations behind SALang: whether an id has one, and the text for an id with its
/// [key] placeholders replaced, or the fallback.
/// </summary>
public interface ITranslator
{
    bool HasTran(string id);

    string Tran(string id, Dictionary<string, string> replacements, string fallback);
}
