// Stand-in for UnityEngine.Resources (Unity's Assets/Resources folder) and TextAsset.
// What it really does: loads from the resources root that the host names (the game's Resources
// folder): a TextAsset from <path>.json|.txt|.bytes; else a prefab listed in prefabs.txt
// ("path: TypeName TypeName …") built with those components; else a blank placeholder (an inactive
// object named after the path). In prefabs.txt a line "path/Child: …" under a listed path makes a child
// object of it, and a word "TypeName.member=value" sets a serialized member of the object's component of
// that type (a bool, number, enum name, string, "x,y" / "x,y,z" vector, or the path of a child object for
// a reference to it or to its component of the member's type, or else the path of another listed
// prefab for a reference to that prefab asset; "null" keeps a reference empty; an array's items are
// separated by commas; for an event, "TypeName.Method" wires the method of that component of the object
// or an ancestor); "GameObject.active=false" makes the object inactive. On a listed object, a null
// serialized reference field whose type is a component of the object itself or of an ancestor refers to
// that component. Any other null serialized reference field of a GameObject or concrete component type,
// on a built prefab or placeholder, gets a blank child of that type named after the field (the prefab's
// sub-objects; there is no art); null arrays and lists become empty. A loaded asset is the same object
// on every load. prefabs.txt names a component by its full name, or by its name alone when no other
// component type has it. Left out: asset bundles, unloading, asynchronous loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes" };
        private const int PlaceholderDepth = 4;

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            var engine = Engine.Current;
            var key = path + "|" + type.FullName;
            Object cached;
            if (engine.resourceCache.TryGetValue(key, out cached)) return cached;
            var loaded = LoadUncached(path, type);
            engine.resourceCache[key] = loaded;
            return loaded;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var prefix = path.TrimEnd('/');
            var paths = new List<string>();
            var folder = Path.Combine(Engine.Current.ResourcesRoot, prefix);
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder))
                {
                    if (TextExtensions.Contains(Path.GetExtension(file))) paths.Add(prefix + "/" + Path.GetFileNameWithoutExtension(file));
                }
            }
            paths.AddRange(Prefabs().Keys.Where(p => Path.GetDirectoryName(p).Replace('\\', '/') == prefix));
            return paths.Distinct().Select(p => Load(p, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        private static Object LoadUncached(string path, Type type)
        {
            var root = Engine.Current.ResourcesRoot;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var extension in TextExtensions)
                {
                    var file = Path.Combine(root, path + extension);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            bool wantsObject = type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            if (!wantsObject) return null;
            GameObject go;
            var prefabs = Prefabs();
            if (prefabs.ContainsKey(path))
            {
                go = BuildPrefab(path, prefabs);
            }
            else
            {
                bool concrete = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
                go = BuildPlaceholder(path, concrete ? new[] { type } : new Type[0]);
            }
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return go.GetComponent(type);
        }

        /// <summary>Builds an asset (objects made while building are not scene objects).</summary>
        private static GameObject AsAsset(Func<GameObject> build)
        {
            var engine = Engine.Current;
            engine.assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                engine.assetDepth--;
            }
        }

        /// <summary>A blank, inactive object carrying the components, with its placeholders.</summary>
        private static GameObject BuildPlaceholder(string name, Type[] components)
        {
            return AsAsset(() =>
            {
                var go = new GameObject(name, components);
                go.activeSelfValue = false;
                FillPlaceholders(go, PlaceholderDepth);
                return go;
            });
        }

        /// <summary>A listed prefab: its root and its listed children, with their members set, then the placeholders.</summary>
        private static GameObject BuildPrefab(string path, Dictionary<string, string[]> prefabs)
        {
            return AsAsset(() =>
            {
                var go = BuildListed(path, prefabs);
                FillListed(go);
                return go;
            });
        }

        private static GameObject BuildListed(string path, Dictionary<string, string[]> prefabs, Transform parent = null)
        {
            var words = prefabs[path];
            var go = new GameObject(Path.GetFileName(path), words.Where(w => !w.Contains('=')).Select(FindType).ToArray());
            if (parent != null) go.transform.AttachTo(parent);
            foreach (var child in prefabs.Keys.Where(p => p.StartsWith(path + "/") && p.IndexOf('/', path.Length + 1) < 0))
            {
                BuildListed(child, prefabs, go.transform);
            }
            foreach (var word in words.Where(w => w.Contains('=')))
            {
                SetMember(go, word);
            }
            return go;
        }

        private static void FillListed(GameObject go)
        {
            var listedChildren = go.transform.children.ToArray();
            FillPlaceholders(go, PlaceholderDepth, true);
            foreach (var child in listedChildren)
            {
                FillListed(child.gameObject);
            }
        }

        /// <summary>"TypeName.member=value": a serialized field or a settable property of the object's component.</summary>
        private static void SetMember(GameObject go, string word)
        {
            int eq = word.IndexOf('='), dot = word.LastIndexOf('.', eq);
            if (word.StartsWith("GameObject.active="))
            {
                go.activeSelfValue = bool.Parse(word.Substring(eq + 1));
                return;
            }
            var type = FindType(word.Substring(0, dot));
            var component = go.GetComponent(type);
            var name = word.Substring(dot + 1, eq - dot - 1);
            var text = word.Substring(eq + 1);
            var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var property = field == null ? type.GetProperty(name) : null;
            if (component == null || (field == null && (property == null || !property.CanWrite)))
            {
                throw new InvalidOperationException("prefabs.txt sets an unknown member: " + word);
            }
            var memberType = field != null ? field.FieldType : property.PropertyType;
            if (typeof(UnityEngine.Events.UnityEvent).IsAssignableFrom(memberType))
            {
                int point = text.LastIndexOf('.');
                var target = OfAncestor(go, FindType(text.Substring(0, point)), null);
                if (target == null) throw new InvalidOperationException("prefabs.txt wires no component " + text + " of " + go.name);
                ((UnityEngine.Events.UnityEvent)(field != null ? field.GetValue(component) : property.GetValue(component))).AddPersistentListener(target, text.Substring(point + 1));
                return;
            }
            if (text == "null" && field != null)
            {
                Engine.Current.keptEmpty.Add((component, name));
                return;
            }
            var value = ParseValue(go, memberType, text);
            if (field != null) field.SetValue(component, value);
            else property.SetValue(component, value);
        }

        private static object ParseValue(GameObject go, Type type, string text)
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var child = go.transform.Find(text);
                if (child == null && Prefabs().ContainsKey(text)) return Load(text, type);
                if (child == null) throw new InvalidOperationException("prefabs.txt refers to no child or prefab " + text + " of " + go.name);
                return type == typeof(GameObject) ? (object)child.gameObject : child.gameObject.GetComponent(type);
            }
            if (type.IsArray)
            {
                var parts = text.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) array.SetValue(ParseValue(go, type.GetElementType(), parts[i]), i);
                return array;
            }
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var parts = text.Split(',').Select(p => float.Parse(p, culture)).ToArray();
                var v = new Vector3(parts[0], parts[1], parts.Length > 2 ? parts[2] : 0f);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            return Convert.ChangeType(text, type, culture);
        }

        /// <summary>A component of the type on the object (other than the one asking) or else on its nearest ancestor.</summary>
        private static Component OfAncestor(GameObject go, Type type, Component asking)
        {
            for (var t = go.transform; t != null; t = t.parentValue)
            {
                var found = t.gameObject.components.FirstOrDefault(c => c != asking && !c.destroyed && type.IsInstanceOfType(c));
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>fromAncestors: the object is listed in prefabs.txt, so its fields may refer to its own or its ancestors' components.</summary>
        private static void FillPlaceholders(GameObject go, int depth, bool fromAncestors = false)
        {
            foreach (var c in go.components.ToArray())
            {
                foreach (var f in Cloner.SerializedFields(c.GetType()))
                {
                    if (f.GetValue(c) != null || Engine.Current.keptEmpty.Contains((c, f.Name))) continue;
                    var t = f.FieldType;
                    var ancestor = fromAncestors && typeof(Component).IsAssignableFrom(t) ? OfAncestor(go, t, c) : null;
                    if (ancestor != null)
                    {
                        f.SetValue(c, ancestor);
                        continue;
                    }
                    if (t.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (typeof(IList).IsAssignableFrom(t))
                    {
                        f.SetValue(c, Activator.CreateInstance(t));
                    }
                    else if (depth > 0 && (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)))
                    {
                        var child = new GameObject(f.Name);
                        child.transform.AttachTo(go.transform);
                        Object value = child;
                        if (t == typeof(Transform)) value = child.transform;
                        else if (t != typeof(GameObject)) value = child.AddComponent(t);
                        FillPlaceholders(child, depth - 1);
                        f.SetValue(c, value);
                    }
                }
            }
        }

        /// <summary>prefabs.txt of the resources root: prefab path to the names of its components (read once per engine).</summary>
        private static Dictionary<string, string[]> Prefabs()
        {
            var engine = Engine.Current;
            if (engine.prefabs != null) return engine.prefabs;
            var prefabs = engine.prefabs = new Dictionary<string, string[]>();
            var file = Path.Combine(engine.ResourcesRoot, "prefabs.txt");
            if (!File.Exists(file)) return prefabs;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                int colon = line.IndexOf(':');
                if (line.Length == 0 || line.StartsWith("#") || colon < 0) continue;
                prefabs[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return prefabs;
        }

        /// <summary>A component type by its full name, or by its name alone when only one has it.</summary>
        private static Type FindType(string name)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var type = assembly.GetType(name);
                if (type != null) return type;
            }
            var named = assemblies.SelectMany(a => a.GetExportedTypes()).Where(t => t.Name == name && typeof(Component).IsAssignableFrom(t)).ToArray();
            if (named.Length == 1) return named[0];
            throw new InvalidOperationException("prefabs.txt names an unknown component type: " + name);
        }
    }
}
