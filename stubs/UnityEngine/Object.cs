// Stand-in for UnityEngine.Object (the Unity engine is not on this machine).
// What it really does: identity, names, destroyed objects comparing equal to null, Destroy at the end
// of the frame, Instantiate as a deep copy of a GameObject tree (serialized fields copied, references
// inside the copy remapped), FindObjectOfType over the live scene. Left out: assets other than those
// Resources builds, scenes, hide flags.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.Current.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.Current.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // There is one scene and it is never unloaded, so every object already survives.
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.Current.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                {
                    if (type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Instantiate((Object)original, parent, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Instantiate((Object)original, parent, false);
            var t = TransformOf(copy);
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null) return Cloner.CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            var copyGo = Cloner.CloneTree(sourceGo, map);
            copyGo.name = sourceGo.name + "(Clone)";
            if (parent != null) copyGo.transform.SetParent(parent, instantiateInWorldSpace);
            Engine.Current.ActivateTree(copyGo);
            return original is GameObject ? copyGo : map[original];
        }

        private static Transform TransformOf(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            return go != null ? go.transform : null;
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }

    /// <summary>
    /// Unity's serialization rules as far as copying goes: which fields a prefab carries and how a value
    /// is copied into a clone.
    /// </summary>
    internal static class Cloner
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> serializedFields = new ConcurrentDictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            return serializedFields.GetOrAdd(type, FindSerializedFields);
        }

        private static FieldInfo[] FindSerializedFields(Type type)
        {
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return list.ToArray();
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            // Arrays of arrays, lists of lists and arrays of lists pass here because each level is
            // checked on its own. Unity does not serialize nested container types like these.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType || t.IsAbstract) return false;
            // Any struct passes here, with or without [Serializable]. Unity serializes a custom
            // struct only when it carries [Serializable].
            return t.IsValueType || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneObjects(source, null, map, pairs);
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            return root;
        }

        private static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            if (parent != null) copy.transform.AttachTo(parent);
            for (int i = 0; i < source.components.Count; i++)
            {
                var c = source.components[i];
                Component cc;
                if (c is Transform)
                {
                    cc = c is RectTransform ? copy.AddComponent(typeof(RectTransform)) : copy.transform;
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(cc);
                }
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in source.transform.children.ToArray())
            {
                CloneObjects(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        internal static Object CloneAsset(Object original)
        {
            // MemberwiseClone shares every array, list and class-typed field with the original and
            // also copies non-serialized fields. Unity's Instantiate of a non-GameObject object
            // gives the copy its own copy of the serialized data.
            var copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field value stays null in the copy. Unity's serializer does not keep null for
            // a [Serializable] class field or a list field, so in Unity such a field comes out of
            // Instantiate holding an empty instance.
            if (value == null) return null;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (depth > 10) return null;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            var list = value as IList;
            if (list != null && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return value;
            var fresh = type.IsValueType ? value : CreateBlank(type);
            foreach (var f in SerializedFields(type))
            {
                f.SetValue(fresh, CopyValue(f.GetValue(value), map, depth + 1));
            }
            return fresh;
        }

        private static object CreateBlank(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
