// The player's commands about what is on screen: screen prints the shown HUDs and overlays of a race,
// the pop-ups on other layers and the open dialogs with their active texts, labelled buttons and input fields; call and set reach a component the way a prefab's wiring would.
// An object is named by its type, its game object's name, or its path in its dialog as screen prints
// it; "#N" picks the N-th of several with the same path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using com.torvinex.unityui;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    private class Entry
    {
        public string Path;
        public GameObject Object;
    }

    private static IEnumerable<SABaseDialog> OpenDialogs()
    {
        var root = UnityEngine.Object.FindObjectOfType<RootUI>();
        return root != null ? root.Dialogs.All.Where(d => d != null) : Enumerable.Empty<SABaseDialog>();
    }

    /// <summary>The active objects of the dialog in hierarchy order, with their paths ("#N" on repeats).</summary>
    private static List<Entry> Entries(Component dialog)
    {
        var entries = new List<Entry>();
        Collect(dialog.transform, string.Empty, entries);
        foreach (var group in entries.GroupBy(e => e.Path).Where(g => g.Count() > 1).ToList())
        {
            int n = 1;
            foreach (var entry in group)
            {
                entry.Path += "#" + n++;
            }
        }
        return entries;
    }

    private static void Collect(Transform t, string path, List<Entry> entries)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            if (!child.gameObject.activeInHierarchy) continue;
            var childPath = path.Length == 0 ? child.name : path + "/" + child.name;
            entries.Add(new Entry { Path = childPath, Object = child.gameObject });
            Collect(child, childPath, entries);
        }
    }

    /// <summary>
    /// The shown HUDs and overlays of a race and the pop-ups on the other layers (they are not in the
    /// dialog stack) first, then the open dialogs.
    /// </summary>
    private static IEnumerable<Component> Shown()
    {
        var dialogs = OpenDialogs().ToList();
        return UnityEngine.Object.FindObjectsOfType<BaseHUD>().Cast<Component>()
            .Concat(UnityEngine.Object.FindObjectsOfType<OverlayWidget>())
            .Concat(UnityEngine.Object.FindObjectsOfType<BaseDialog>().Where(d => !(d is BaseHUD) && !dialogs.Contains(d)))
            .Concat(dialogs);
    }

    public static void Screen()
    {
        foreach (var shown in Shown())
        {
            Print(shown is BaseHUD ? "HUD" : shown is SABaseDialog ? "Dialog" : "Overlay", shown);
        }
    }

    private static void Print(string kind, Component dialog)
    {
        Console.WriteLine(kind + " " + dialog.GetType().Name + " (" + dialog.name + ")");
        foreach (var entry in Entries(dialog))
        {
            var button = entry.Object.GetComponent<Button>();
            var input = entry.Object.GetComponent<InputField>();
            var text = entry.Object.GetComponent<Text>();
            if (button != null && button.enabled && text != null && text.enabled)
            {
                Console.WriteLine("  [button] " + entry.Path + ": " + text.text);
            }
            else if (input != null && input.enabled)
            {
                Console.WriteLine("  [input] " + entry.Path + ": " + input.text);
            }
            else if (text != null && text.enabled)
            {
                Console.WriteLine("  " + entry.Path + ": " + text.text);
            }
        }
    }

    /// <summary>The components named so, top dialog first (then the HUDs and overlays), then everything else in the scene.</summary>
    private static IEnumerable<Component> Find(string name)
    {
        foreach (var dialog in Shown().Reverse())
        {
            if (dialog.GetType().Name == name || dialog.name == name)
            {
                foreach (var c in dialog.GetComponents<Component>()) yield return c;
            }
            foreach (var entry in Entries(dialog))
            {
                if (entry.Path == name || entry.Object.name == name)
                {
                    foreach (var c in entry.Object.GetComponents<Component>()) yield return c;
                }
                foreach (var c in entry.Object.GetComponents<Component>().Where(c => c.GetType().Name == name))
                {
                    yield return c;
                }
            }
        }
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            if (c.GetType().Name == name || c.name == name) yield return c;
        }
    }

    private static bool Split(string target, out string name, out string member)
    {
        int dot = target.LastIndexOf('.');
        name = dot > 0 ? target.Substring(0, dot) : null;
        member = dot > 0 ? target.Substring(dot + 1) : null;
        return dot > 0;
    }

    public static void Call(string target, string[] args)
    {
        string name, method;
        if (!Split(target, out name, out method))
        {
            Console.Error.WriteLine("usage: call Name.Method [args]");
            return;
        }
        foreach (var component in Find(name))
        {
            var candidates = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == method && m.GetParameters().Length >= args.Length).OrderBy(m => m.GetParameters().Length);
            foreach (var m in candidates)
            {
                object[] values;
                if (!Convert(m.GetParameters(), args, out values)) continue;
                try
                {
                    var result = m.Invoke(component, values);
                    if (m.ReturnType != typeof(void)) Console.WriteLine(result == null ? "null" : result.ToString());
                }
                catch (TargetInvocationException e)
                {
                    // As Unity does with an exception in a button's handler: logged, and the game goes on.
                    Debug.LogException(e.InnerException);
                }
                return;
            }
        }
        Console.Error.WriteLine("nothing to call as " + target);
    }

    public static void Set(string target, string value)
    {
        string name, member;
        if (!Split(target, out name, out member))
        {
            Console.Error.WriteLine("usage: set Name.member value");
            return;
        }
        foreach (var component in Find(name))
        {
            var type = component.GetType();
            var property = type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
            var field = type.GetField(member, BindingFlags.Instance | BindingFlags.Public);
            object converted;
            if (property != null && property.CanWrite && TryParse(property.PropertyType, value, out converted))
            {
                property.SetValue(component, converted);
                return;
            }
            if (field != null && TryParse(field.FieldType, value, out converted))
            {
                field.SetValue(component, converted);
                return;
            }
        }
        Console.Error.WriteLine("nothing to set as " + target);
    }

    /// <summary>The arguments as the parameters' types; a parameter left without one gets its default.</summary>
    private static bool Convert(ParameterInfo[] parameters, string[] args, out object[] values)
    {
        values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            var type = parameters[i].ParameterType;
            if (i < args.Length)
            {
                if (!TryParse(type, args[i], out values[i])) return false;
            }
            else if (parameters[i].HasDefaultValue)
            {
                values[i] = parameters[i].DefaultValue;
            }
            else
            {
                values[i] = type.IsValueType ? Activator.CreateInstance(type)
                    : type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            }
        }
        return true;
    }

    private static bool TryParse(Type type, string text, out object value)
    {
        value = null;
        try
        {
            if (type == typeof(string)) value = text;
            else if (type.IsEnum) value = Enum.Parse(type, text, true);
            else if (type.IsPrimitive) value = System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            else return false;
            return true;
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            return false;
        }
    }
}
