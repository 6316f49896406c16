/*
 * Logs how many serialized bytes each public field declared on an item's own type contributes. It
 * serializes the whole item, then, one field at a time, sets the field to its DefaultValue
 * attribute value (or the type default or null), serializes again, records the shrink and puts the
 * value back. Results are logged largest first with their share of the total. Fields inherited
 * from base types are not measured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin
{
    public class ProtoUtil
    {
        private struct FieldSize
        {
            public string name;
            public int size;
        }

        public static void MeasureProtoItemSize(ProtoItem item)
        {
            int total = item.ToBytes().Length;
            Logger.InfoCh("protosize", "Item size", total, "bytes");

            List<FieldSize> list = new List<FieldSize>();
            FieldInfo[] fields = item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            foreach (FieldInfo field in fields)
            {
                object val = field.GetValue(item);
                DefaultValueAttribute attr = field.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault() as DefaultValueAttribute;
                if (attr != null)
                {
                    // ChangeType converts the attribute value to the field's type, for example so
                    // a DefaultValue(0L) can be set on a long field.
                    field.SetValue(item, Convert.ChangeType(attr.Value, field.FieldType));
                }
                else
                {
                    field.SetValue(item, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }

                int fieldTotal = item.ToBytes().Length;
                // Example: a total of 120 bytes and 90 bytes with the field reset give 30 bytes,
                // logged as 25.0%.
                int diff = total - fieldTotal;
                // The item is changed during measurement, so the original value must be restored
                // before moving to the next field.
                field.SetValue(item, val);
                list.Add(new FieldSize { name = field.Name, size = diff });
            }

            list.Sort((a, b) => { return b.size - a.size; });
            foreach (var size in list)
            {
                Logger.InfoCh("protosize", size.name, size.size, "bytes", ((float)size.size / (float)total).ToString("0.0%"));
            }
        }
    }
}
