/*
 * Inspector attribute that ties a field to a path and a list of values, and records which kind of
 * value that list holds. Each constructor boxes its typed arguments into the shared object array.
 */
using System;
using UnityEngine;

public class ValueContextAttribute : PropertyAttribute
{
    public string Path;
    public Types Type;
    public object[] Values;
    public bool EnumFlags;

    public enum Types
    {
        String,
        Int,
        Boolean,
        Float,
        Enum,
    }

    public ValueContextAttribute(string path, bool value)
    {
        Path = path;
        Type = Types.Boolean;
        // A bool attribute always carries exactly one value.
        Values = new object[] { value };
    }

    public ValueContextAttribute(string path, params int[] intValues)
    {
        Path = path;
        Type = Types.Int;
        // Boxing lets every kind share Values, and Type records how to read them back.
        Values = Array.ConvertAll(intValues, a => (object)a);
    }

    public ValueContextAttribute(string path, params string[] stringValues)
    {
        Path = path;
        Type = Types.String;
        Values = Array.ConvertAll(stringValues, a => (object)a);
    }

    public ValueContextAttribute(string path, params float[] floatValues)
    {
        Path = path;
        Type = Types.Float;
        Values = Array.ConvertAll(floatValues, a => (object)a);
    }

    public ValueContextAttribute(string path, System.Type enumType, params object[] enumValues)
    {
        Path = path;
        Type = Types.Enum;
        Values = enumValues;
        // EnumFlags is true when the given enum type carries the Flags attribute.
        EnumFlags = enumType.GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0;
    }
}
