using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace raksha
{
    /// <summary>
    /// An item of a database: it knows its root (the database it was loaded into), through which its
    /// id fields are resolved into the items they name.
    /// </summary>
    public class RakshaItem : ProtoItem
    {
        private static readonly Dictionary<Type, FieldInfo> idFields = new Dictionary<Type, FieldInfo>();

        protected RakshaRoot _root;

        public RakshaItem()
        {
        }

        public RakshaItem(RakshaRoot root)
        {
            _root = root;
        }

        internal RakshaRoot Root
        {
            get { return _root; }
        }

        public virtual RakshaItem SetRoot(RakshaRoot root)
        {
            _root = root;
            return this;
        }

        /// <summary>The item's own root when it is a T, else the database of type T registered last.</summary>
        public T GetDb<T>() where T : class
        {
            return (_root as T) ?? RakshaRoot.Find<T>();
        }

        /// <summary>
        /// Whether a cached link must be looked up again: nothing cached yet for a non-empty id, or the
        /// cached item has another id (its field "id", or "Id" where a record spells it so).
        /// </summary>
        protected bool _IsPropertyDirty(object cached, string id)
        {
            if (cached == null) return !string.IsNullOrEmpty(id);
            return !string.Equals(IdOf(cached), id ?? string.Empty);
        }

        private static string IdOf(object item)
        {
            var type = item.GetType();
            FieldInfo field;
            lock (idFields)
            {
                if (!idFields.TryGetValue(type, out field))
                {
                    field = type.GetField("id", BindingFlags.Instance | BindingFlags.Public) ?? type.GetField("Id", BindingFlags.Instance | BindingFlags.Public);
                    idFields[type] = field;
                }
            }
            return field != null ? field.GetValue(item) as string : null;
        }

        protected string[] _GetListIds<T>(T[] items, Func<T, string> getId)
        {
            if (items == null) return new string[0];
            return items.Select(item => item == null ? string.Empty : getId(item)).ToArray();
        }

        /// <summary>
        /// Maps the id of every concrete subtype of baseType that declares its own public const int
        /// _PolymorphicId to that subtype; the first type found keeps an id.
        /// </summary>
        public static void FindAndRegisterPolymorphicSubTypesInAllAssembley(Type baseType, Dictionary<int, Type> map)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    if (type.IsAbstract || type == baseType || !baseType.IsAssignableFrom(type)) continue;
                    var field = type.GetField("_PolymorphicId", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                    if (field == null || !field.IsLiteral || field.FieldType != typeof(int)) continue;
                    var id = (int)field.GetRawConstantValue();
                    if (!map.ContainsKey(id)) map[id] = type;
                }
            }
        }
    }

    /// <summary>
    /// The root of a database (the game config, the translations). A loaded database is registered,
    /// so items with no root of their own still find it through GetDb.
    /// </summary>
    public class RakshaRoot : RakshaItem
    {
        private static readonly List<RakshaRoot> databases = new List<RakshaRoot>();

        public RakshaRoot()
        {
        }

        public RakshaRoot(RakshaRoot root) : base(root)
        {
        }

        /// <summary>Registers a database, replacing an earlier one of the same type.</summary>
        public static void Register(RakshaRoot database)
        {
            lock (databases)
            {
                databases.RemoveAll(db => db.GetType() == database.GetType());
                databases.Add(database);
            }
        }

        /// <summary>
        /// Makes this the root of every item held in its fields, nested items and arrays included
        /// (items read from JSON or created in code have no root of their own).
        /// </summary>
        public void SetRootOfAll()
        {
            Adopt(this, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        private void Adopt(object holder, HashSet<object> seen)
        {
            foreach (var field in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var value = field.GetValue(holder);
                var items = value as Array;
                if (items != null)
                {
                    foreach (var element in items)
                    {
                        AdoptItem(element as RakshaItem, seen);
                    }
                }
                else
                {
                    AdoptItem(value as RakshaItem, seen);
                }
            }
        }

        private void AdoptItem(RakshaItem item, HashSet<object> seen)
        {
            if (item == null || !seen.Add(item)) return;
            item.SetRoot(this);
            Adopt(item, seen);
        }

        public static T Find<T>() where T : class
        {
            lock (databases)
            {
                for (int i = databases.Count - 1; i >= 0; i--)
                {
                    var db = databases[i] as T;
                    if (db != null) return db;
                }
            }
            return null;
        }
    }
}
