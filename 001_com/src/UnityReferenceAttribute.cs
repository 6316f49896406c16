using System;

/// <summary>Marks a string field as the id of a record of a config (e.g. a translation of the language config), for the editor's picker.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class UnityReferenceAttribute : Attribute
{
    public UnityReferenceAttribute(Type config, Type record, object filter)
    {
    }
}
